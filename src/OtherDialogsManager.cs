/*
 * Controls the overlay panels (skins, add-on, gems shop, and gems unlocked) and a gem counter, all
 * through one Animator. Each panel has two flags. The Active flag is set when its fade-in starts
 * and cleared by its FadeOutCompleted method. The Completed flag is set by its FadeInCompleted
 * method and cleared when its fade-out starts. LevelSelectionManager reads these flags to route
 * Escape, and IAPManager calls YouGotGemsFadeIn after a gem purchase. The gem counter fades in
 * with the skins and add-on panels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OtherDialogsManager : MonoBehaviour
{
    // Objects and Components
    public Animator anim;

    public GameSoundManager gameSoundManager;

    /// <summary>
    /// Filled in Awake and reused by UpdateAddOnDisplay; options created later are not included.
    /// </summary>
    public AddOnOption[] addOnOptions; 

    public AudioSource audioSource;

    public GameObject addOnPanel;

    public GameManager gameManager;

    public AdManager adManager;

    [Header("GemsIndicator")]
    public GemsIndicator gemsIndicator;

    public GameObject gemsIndicatorObject;

    [Header("GemsUnlockedPanel")]
    public GemsUnlockedPanel gemsUnlockedPanel;

    public GameObject gemsUnlockedObject;

    /// <summary>
    /// Set when a panel's fade-in starts and cleared only when its fade-out finishes.
    /// </summary>
    public bool isSkinsPanelActive;
    public bool isAddOnPanelActive;
    public bool isGemsPanelActive;
    public bool isGemsUnlockedActive;

    /// <summary>
    /// True only between a finished fade-in and the start of a fade-out; closing actions check this
    /// flag.
    /// </summary>
    public bool isSkinsPanelCompleted;
    public bool isAddOnPanelCompleted;
    public bool isGemsPanelCompleted;
    public bool isGemsUnlockedCompleted;




    /// <summary>
    /// FindObjectsOfType returns only active objects. That is why Awake activates the add-on panel
    /// before its second search, so the AddOnOption components inside it are found. Start then
    /// hides the panel again.
    /// </summary>
    void Awake(){

        // Get The Object
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        gameSoundManager = GameObject.Find("GameSoundManager").GetComponent<GameSoundManager>();

        adManager = GameObject.Find("AdManager").GetComponent<AdManager>();

        audioSource = GetComponent<AudioSource>();

        anim = GetComponent<Animator>();

        addOnOptions = FindObjectsOfType<AddOnOption>();

        isSkinsPanelActive = false;
        isAddOnPanelActive = false;
        isGemsPanelActive = false;
        
        isSkinsPanelCompleted = false;
        isAddOnPanelCompleted = false;
        isGemsPanelCompleted = false;

        // Activate AddOnPanel
        addOnPanel.gameObject.SetActive(true);

        // Find AddOnOption Scripts
        addOnOptions = FindObjectsOfType<AddOnOption>();

        // Deactive GemsIndicator
        gemsIndicatorObject.SetActive(false);

    }
    // Start is called before the first frame update
    void Start()
    {
        // Deactive AddOnPanel
        addOnPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Loads the gem count into the indicator as the skins panel opens, so it shows the current
    /// total.
    /// </summary>
    public void SkinsPanelFadeIn()
    {
        isSkinsPanelActive = true;

        anim.Play("OtherDialogs_SkinsPanelFadeIn");

        gemsIndicatorObject.SetActive(true);

        CallLoadGemsText();

        anim.Play("OtherDialogs_GemsIndicatorFadeIn");

    }

     public void SkinsPanelFadeOut()
    {

        if (gameManager.IsSoundEnabled)
        {
            audioSource.Play();
        }

        // Clearing Completed first means a second Escape during the fade-out finds the panel not
        // completed and does nothing.
        isSkinsPanelCompleted = false;

        anim.Play("OtherDialogs_SkinsPanelFadeOut");

        anim.Play("OtherDialogs_GemsIndicatorFadeOut");

    }

    public void SkinsPanelFadeInCompleted()
    {
        isSkinsPanelCompleted = true;
    }

    public void SkinsPanelFadeOutCompleted()
    {
        isSkinsPanelActive = false;
    }


    /// <summary>
    /// The click sound always plays, but the gems panel opens only if it is closed and the add-on
    /// or skins panel has finished fading in. For example, a click while the skins panel is still
    /// fading in changes nothing.
    /// </summary>
    public void GemsButtonClicked()
    {
        if (gameManager.IsSoundEnabled)
        {
            audioSource.Play();
        }

        // if GemsPanel Is Not Open 
        if (!isGemsPanelActive)
        {
            if (isAddOnPanelCompleted || isSkinsPanelCompleted)
            {
                // Update
                isGemsPanelActive = true;

                // Play Animation
                anim.Play("OtherDialogs_GemsPanelFadeIn");
            }
        }
        
    }
    /// <summary>
    /// Opens the gems panel without the checks GemsButtonClicked makes.
    /// </summary>
    public void GemsPanelFadeIn()
    {
        isGemsPanelActive = true;

        anim.Play("OtherDialogs_GemsPanelFadeIn");

    }

     public void GemsPanelFadeOut()
    {

        if (gameManager.IsSoundEnabled)
        {
            audioSource.Play();
        }

        isGemsPanelCompleted = false;

        anim.Play("OtherDialogs_GemsPanelFadeOut");


    }

    public void GemsPanelFadeInCompleted()
    {
        isGemsPanelCompleted = true;
    }

    public void GemsPanelFadeOutCompleted()
    {
        isGemsPanelActive = false;
    }



    // Add On Functions 

    public void AddOnPanelFadeIn()
    {
        // Works like SkinsPanelFadeIn, and also refreshes every add-on option's display.
        isAddOnPanelActive = true;

        anim.Play("OtherDialogs_AddOnPanelFadeIn");

        gemsIndicatorObject.SetActive(true);

        CallLoadGemsText();

        anim.Play("OtherDialogs_GemsIndicatorFadeIn");

        UpdateAddOnDisplay();

    }

     public void AddOnPanelFadeOut()
    {

        if (gameManager.IsSoundEnabled)
        {
            audioSource.Play();
        }

        isAddOnPanelCompleted = false;

        anim.Play("OtherDialogs_AddOnPanelFadeOut");

        anim.Play("OtherDialogs_GemsIndicatorFadeOut");

    }

    /// <summary>
    /// Refreshes the count only while the gems, add-on, or skins panel is active; otherwise the
    /// indicator is left unchanged until CallLoadGemsText runs on the next panel open.
    /// </summary>
    public void CallUpdateGemsText()
    {
        if (isGemsPanelActive || isAddOnPanelActive || isSkinsPanelActive)
        {
            gemsIndicator.UpdateGemsText(gameManager.gemsOwned);
        }
        
    }

    /// <summary>
    /// Called when a panel opens, whereas CallUpdateGemsText handles changes while one is already
    /// open.
    /// </summary>
    public void CallLoadGemsText()
    {
        gemsIndicator.LoadGemsText(gameManager.gemsOwned);   
    }


   

    public void AddOnPanelFadeinCompleted()
    {
        isAddOnPanelCompleted = true;
    }

    public void AddOnPanelFadeOutCompleted()
    {
        isAddOnPanelActive = false;
    }

    public void ViewAdPressed()
    {
        if (gameManager.IsSoundEnabled)
        {
            audioSource.Play();
        }

        adManager.ShowRewardedVideo();
    }

    /// <summary>
    /// Each option redraws itself from its own state.
    /// </summary>
    public void UpdateAddOnDisplay()
    {
        foreach (AddOnOption a in addOnOptions)
        {
            a.UpdateDisplay();
        }
    }

    // You Got Gems Functions
    public void YouGotGemsFadeIn(int gemsCount)
    {

        // Refreshes the indicator before the dialog appears, and only if another panel is open.
        CallUpdateGemsText();

        isGemsUnlockedActive = true;

        // Completed is set at the start of the fade-in, unlike the other panels, so Escape can
        // close this dialog immediately.
        isGemsUnlockedCompleted = true;

        anim.Play("OtherDialogs_GemsUnlockedFadeIn");

        gemsUnlockedPanel.Display(gemsCount);

    }

    public void YouGotGemsFadeOut()
    {

        if (gameManager.IsSoundEnabled)
        {
            audioSource.Play();
        }

        anim.Play("OtherDialogs_GemsUnlockedFadeOut");

        // Clearing Completed stops repeated Escape presses from restarting the fade-out.
        isGemsUnlockedCompleted = false;

    }

     public void YouGotGemsFadeOutCompleted()
    {
        // Clearing Active ends Escape's priority for this dialog, so the next press reaches the
        // panel underneath.
        isGemsUnlockedActive = false;
    }
   
    
}
