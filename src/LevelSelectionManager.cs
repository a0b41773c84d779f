/*
 * Runs the level-selection screen. Awake finds the shared managers by object name. Start then
 * chooses which world the Animator shows from the number of unlocked levels, restarts track 0
 * unless the music state is already 1, and may show the rate prompt. Button handlers play a click
 * sound when sound is enabled and start an Animator state. Scene loads are separate methods from
 * the buttons that start the animations. Escape closes the first open dialog in a fixed priority
 * order, and only once that dialog's fade-in has completed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelectionManager : MonoBehaviour
{

    // Objects and Components
    public GameManager gameManager;
    public GameMusicManager gameMusicManager;
    public GameSoundManager gameSoundManager;
    public AdManager adManager;
    public OtherDialogsManager otherDialogsManager;

    public Animator anim;

    public string levelToLoad;

    public GameObject askRatePanel;

    public bool askRateDisplaying;

    /// <summary>
    /// GameObject.Find returns null when no object has the name, so each named manager must exist
    /// in the scene or the GetComponent call throws.
    /// </summary>
    void Awake(){

        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        gameMusicManager = GameObject.Find("GameMusicManager").GetComponent<GameMusicManager>();

        gameSoundManager = GameObject.Find("GameSoundManager").GetComponent<GameSoundManager>();

        adManager = GameObject.Find("AdManager").GetComponent<AdManager>();

        anim = GetComponent<Animator>();
 
        otherDialogsManager = GameObject.Find("OtherDialogsManager").GetComponent<OtherDialogsManager>();

        askRateDisplaying = false;

        askRatePanel.SetActive(false);

    }
    
    void Update()
    {
        // GetKeyDown fires once per press, so each press closes at most one dialog: first the rate
        // panel, then gems unlocked, gems panel, skins, and add-on.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            
            if (askRateDisplaying)
            {
                AskRateNo();
            } 

            else if (otherDialogsManager.isGemsUnlockedActive)
            {
                
                // If a dialog is active but its fade-in has not completed, Escape does nothing and
                // does not fall through to a dialog lower in the order.
                if (otherDialogsManager.isGemsUnlockedCompleted)
                {
                    otherDialogsManager.YouGotGemsFadeOut();
                }
            }

            else if (otherDialogsManager.isGemsPanelActive)
            {
                
                if (otherDialogsManager.isGemsPanelCompleted)
                {
                    otherDialogsManager.GemsPanelFadeOut();
                }
            } 

            else if (otherDialogsManager.isSkinsPanelActive)
            {
                
                if (otherDialogsManager.isSkinsPanelCompleted)
                {
                    otherDialogsManager.SkinsPanelFadeOut();
                }
            } 

            else if (otherDialogsManager.isAddOnPanelActive)
            {
                
                if (otherDialogsManager.isAddOnPanelCompleted)
                {
                    otherDialogsManager.AddOnPanelFadeOut();
                }
            } 
        }
    }

    void Start(){
        
        // Up to 20 unlocked levels shows the green world, 21 to 40 shows the ice world, and
        // anything higher shows the desert; for example, 25 plays the ice view.
        if (gameManager.levelsUnlocked <= 20)        
        {
           
            anim.Play("LevelSelection_ViewGreenWorld");
        
        } else if (gameManager.levelsUnlocked <= 40)
        
        {
            anim.Play("LevelSelection_ViewIceWorld");
        
        } else {
            
            anim.Play("LevelSelection_ViewDesert");
        
        }

        // State 1 means track 0 is already playing, so returning here from the main menu keeps the
        // theme running instead of restarting it.
        if (gameMusicManager.state != 1) 
        {
            gameMusicManager.Stop();
            gameMusicManager.Play(0);

            gameMusicManager.state = 1;
        }

        // All three conditions must hold: not yet rated, at least 17 levels unlocked, and at least
        // one game played this session.
        if (gameManager.playerRated == false && gameManager.levelsUnlocked >= 17 && gameManager.gamesPlayedSession >= 1)
        {

            askRatePanel.SetActive(true);

            // PlayerRates runs as soon as the panel appears, before the player answers Yes or No.
            gameManager.PlayerRates();

            askRateDisplaying = true;
        }

        
    }

    /// <summary>
    /// Opens the fixed store URL, then hides the prompt the same way AskRateNo does.
    /// </summary>
    public void AskRateYes()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.telvania.superjakesadventure");

        askRatePanel.SetActive(false);

        askRateDisplaying = false;
    }

    public void AskRateNo()
    {
        askRatePanel.SetActive(false);

         askRateDisplaying = false;
    }

    /// <summary>
    /// Each world-transition button only plays the matching Animator state; the Animator alone
    /// decides which world is on screen.
    /// </summary>
    public void GreenToIce()
    {
        if (gameManager.IsSoundEnabled)
        {
           gameSoundManager.Play("buttonClicked");
        }

        anim.Play("LevelSelection_GreenToIce");
    }

    public void IceToGreen()
    {
        if (gameManager.IsSoundEnabled)
        {
           gameSoundManager.Play("buttonClicked");
        }

        anim.Play("LevelSelection_IceToGreen");
    }

     public void IceToDesert()
    {
        if (gameManager.IsSoundEnabled)
        {
           gameSoundManager.Play("buttonClicked");
        }

        anim.Play("LevelSelection_IceToDesert");
    }

    public void DesertToIce()
    {
        if (gameManager.IsSoundEnabled)
        {
           gameSoundManager.Play("buttonClicked");
        }

        anim.Play("LevelSelection_DesertToIce");
    }



    public void ToMainMenUPressed()
    {
        
        if (gameManager.IsSoundEnabled)
        {
           gameSoundManager.Play("buttonClicked");
        }

        anim.Play("LevelSelection_ToMainMenuPressed");
    }

    public void LoadMainMenu()
    {   
        // Loads the scene by its literal name, which must exist in the build settings.
        SceneManager.LoadScene("0A");
    }

    public void LoadLevelPressed(){

        // Setting music state 2 makes the next Start here, or the main menu's theme check, restart
        // track 0. This button plays no click sound.
        gameMusicManager.state = 2;

        anim.Play("LevelSelection_LoadLevelPressed");
    }

    public void LoadLevel()
    {
        SceneManager.LoadScene(levelToLoad);
    }

    public void ViewAdPressed()
    {
        if (gameManager.IsSoundEnabled)
        {
           gameSoundManager.Play("buttonClicked");
        }

        // Same rewarded-video call as OtherDialogsManager.ViewAdPressed.
        adManager.ShowRewardedVideo();
    }

    public void SkinButtonPressed()
    {
        if (gameManager.IsSoundEnabled)
        {
           gameSoundManager.Play("buttonClicked");
        }

        otherDialogsManager.SkinsPanelFadeIn();
    }
}
