/*
 * Drives the main menu through one Animator and an integer state. The states are 0 before the
 * theme starts, 1 for the idle menu, 2 while the exit dialog fades in, 3 while it is shown, and 4
 * while it fades out. Escape acts only in state 1, which opens the dialog, or state 3, which
 * closes it. The FinishedFadeIn and FinishedFadeOut methods move the state from 2 to 3 and from 4
 * to 1. The sound toggle keeps the button sprite and the mute state of both sound managers matched
 * to the GameManager setting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    // Objects and Components
    [Header("Objects and Components")]
    public GameManager gameManager;
    public GameMusicManager gameMusicManager;
    public GameSoundManager gameSoundManager;
    public Button soundButton;
    public Animator anim;
    public int state;

    // Images 
    [Header("Images")]
    public Sprite soundOnSprite;
    public Sprite soundOffSprite;

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        gameMusicManager = GameObject.Find("GameMusicManager").GetComponent<GameMusicManager>();
        gameSoundManager = GameObject.Find("GameSoundManager").GetComponent<GameSoundManager>();
        anim = GetComponent<Animator>();

        
    }

    void Start()
    {  
        
        // In state 0, Escape is ignored; only PlayMenuTheme or a finished exit-dialog fade-out
        // sets state 1.
        state = 0;
        // Set Image and Music
        SetSound();
    }

    void Update()
    {

        // GetKey is true every frame the key is held. If it is held from state 1, the state moves
        // to 2 at once and nothing repeats until the fade-in sets 3; then the dialog starts fading
        // out if the key is still down.
        if (Input.GetKey(KeyCode.Escape))
        {
            if (state == 1)
            {
                ToFadeInExitDialog();
            } else if (state == 3)
            {
                ToFadeOutExitDialog();
            }
            
        }
    }

    /// <summary>
    /// Restarts track 0 only when the music state is not already 1, then marks the menu idle.
    /// </summary>
    void PlayMenuTheme()
    {
        if (gameMusicManager.state != 1)
        {
            gameMusicManager.Stop();
            gameMusicManager.Play(0);

            gameMusicManager.state = 1;
        }

        state = 1;
    }

    /// <summary>
    /// Sprite and mute state both follow IsSoundEnabled, so calling this after any change keeps
    /// them in step.
    /// </summary>
    public void SetSound()
    {

        if (gameManager.IsSoundEnabled)
        {
            soundButton.image.sprite = soundOnSprite;

            gameSoundManager.Unmute();
            gameMusicManager.Unmute();

        } else
        {
            soundButton.image.sprite = soundOffSprite;

            gameSoundManager.Mute();
            gameMusicManager.Mute();

        }
        
    }

    public void TurnSound()
    {
        // The setting is toggled first and SetSound applies it, so the click plays only after the
        // managers have been unmuted.
        gameManager.TurnSound();

        SetSound();

        if (gameManager.IsSoundEnabled)
        {
            gameSoundManager.Play("buttonClicked");
        }
    }

    public void OpenLink(string url)
    {
        if (gameManager.IsSoundEnabled)
        {
            gameSoundManager.Play("buttonClicked");
        }

        // The URL comes from the caller, such as a button's OnClick argument.
        Application.OpenURL(url);
    }

    // Is Called When Play Button Is Clicked
    public void PlayButtonPressed()
    {
        if (gameManager.IsSoundEnabled)
        {
            gameSoundManager.Play("buttonClicked");
        }

        // The scene change happens in LoadLevelSelectionScene, not here.
        anim.Play("MainMenu_FadeOut"); 
    }

    // Is Called By Animator
    public void LoadLevelSelectionScene()
    {

        SceneManager.LoadScene("0B");
    }

    // Is Called In OnClick() Event On Button In The Exit Dialog
    public void ToFadeInExitDialog()
    {
        anim.Play("MainMenu_ExitDialogFadeIn");
        // State 2 stops Escape from reopening the dialog while it fades in.
        state = 2;
    }

    public void FinishedFadeInExitDialog() {

        // Only from state 3 does Escape close the dialog.
        state = 3;
    }

    // Is Called When Yes Clicked
    public void YesPressed()
    {
        gameSoundManager.Play("buttonClicked");

        // Quit The Game
        Application.Quit();
    }

    // Is Called In OnClick() Event On Button In The Exit Dialog
    public void ToFadeOutExitDialog()
    {
        if (gameManager.IsSoundEnabled)
        {
            gameSoundManager.Play("buttonClicked");
        }
        anim.Play("MainMenu_ExitDialogFadeOut");

        // State 4 blocks Escape until FinishedFadeOutExitDialog returns to state 1.
        state = 4;
    }

    public void FinishedFadeOutExitDialog() {

        state = 1;
    }

}
