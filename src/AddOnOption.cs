/*
 * Drives one add-on button, chosen by buttonNo. Button 1 starts the ads-removal purchase through
 * IAPManager. Buttons 2, 3 and 4 spend gems to set the level manager's toSuperPending,
 * invinciblePending or isTimeFrozen flag. UpdateDisplay reads game, player and level state to
 * decide whether the add-on is already in effect, stores that in already, and swaps the sprite,
 * price text and gem icon to match. ButtonPressed checks already, so UpdateDisplay must run first.
 * It also calls UpdateDisplay again after each gem purchase, so the button switches to its enabled
 * look at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class AddOnOption : MonoBehaviour
{
    public GameManager gameManager;
    public LevelManager levelManager;
    public PlayerController player;
    public GameSoundManager gameSoundManager;
    public OtherDialogsManager otherDialogsManager;
    public AudioSource audioSource;
    public IAPManager iapManager;
    public AdManager adManager;

    public int buttonNo;
    public int buttonPrice;
    public Sprite normalSprite;
    public Sprite enabledSprite;
    public Text priceText;
    public Image gemImage;
    public Image buttonImage;

    /// <summary>
    /// True when the add-on is in effect or pending, and ButtonPressed ignores presses while it is
    /// set; it is recomputed on every UpdateDisplay call.
    /// </summary>
    public bool already;
    public bool inMenu;
    void Awake()
    {
        // In the menu copy no scene lookups run and UpdateDisplay is not called here, so the
        // referenced fields must already be set before UpdateDisplay or ButtonPressed run, since
        // both dereference them.
        if (inMenu==false)
        {
            audioSource = GetComponent<AudioSource>();
            levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
            player = GameObject.Find("Player").GetComponent<PlayerController>();
            gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
            gameSoundManager = GameObject.Find("GameSoundManager").GetComponent<GameSoundManager>();
            otherDialogsManager = GameObject.Find("OtherDialogsManager").GetComponent<OtherDialogsManager>();
            UpdateDisplay();
        }
        already = false;
    }

    public void UpdateDisplay()
    {
        // Reset first so each case starts from "not in effect"; an unknown buttonNo leaves it
        // false and changes nothing on screen.
        already = false;
        switch (buttonNo)
        {
            case 1:
                // The ads-removal option has a fixed price text rather than a gem price, so the
                // gem icon stays hidden in both states.
                gemImage.enabled = false;
                priceText.text = "$1.99";
                if (gameManager.adsDisabled==true)
                {
                    already = true;
                }
                if (already==true)
                {
                    buttonImage.sprite = enabledSprite;
                    priceText.enabled = false;
                }
                else
                {
                    buttonImage.sprite = normalSprite;
                    priceText.enabled = true;
                }
                break;
            case 2:
                priceText.text = buttonPrice.ToString();
                // Counts as in effect if the player is in any state other than Normal or a super
                // change is already queued, which blocks buying a second time before the first
                // takes hold.
                if (player.playerState != PlayerController.PlayerStates.Normal || levelManager.toSuperPending==true)
                {
                    already = true;
                }
                if (already == true)
                {
                    gemImage.enabled = false;
                    buttonImage.sprite = enabledSprite;
                    priceText.enabled = false;
                }
                else
                {
                    gemImage.enabled = true;
                    buttonImage.sprite = normalSprite;
                    priceText.enabled = true;
                }
                break;
            case 3:
                priceText.text = buttonPrice.ToString();
                if (player.isInvincible==true || levelManager.invinciblePending==true)
                {
                    already = true;
                }
                if (already == true)
                {
                    gemImage.enabled = false;
                    buttonImage.sprite = enabledSprite;
                    priceText.enabled = false;
                }
                else
                {
                    gemImage.enabled = true;
                    buttonImage.sprite = normalSprite;
                    priceText.enabled = true;
                }
                break;
            case 4:
                priceText.text = buttonPrice.ToString();
                if (levelManager.isTimeFrozen==true)
                {
                    already = true;
                }
                if (already == true)
                {
                    gemImage.enabled = false;
                    buttonImage.sprite = enabledSprite;
                    priceText.enabled = false;
                }
                else
                {
                    gemImage.enabled = true;
                    buttonImage.sprite = normalSprite;
                    priceText.enabled = true;
                }
                break;
            default:
                break;
        }
    }
    public void ButtonPressed()
    {
        if (gameManager.IsSoundEnabled==true)
        {
            audioSource.Play();
        }
      // Every case does nothing when already is true, apart from the click sound above.
      switch (buttonNo)
        {
            case 1:
                if (already==false)
                {
                    // Looked up fresh on each press rather than in Awake.
                    iapManager = FindObjectOfType<IAPManager>();
                    iapManager.BuyDisableAds();
                }               
                break;
            case 2:
                // An equal count is enough: with 25 gems and a price of 25 the purchase goes
                // ahead, while with 24 the gem shop panel opens instead.
                if (already == false && gameManager.gemsOwned >= buttonPrice)
                {
                    // The pending flag is set before UpdateDisplay so the redraw already sees the
                    // add-on as taken and shows the enabled sprite.
                    levelManager.toSuperPending = true;
                    gameManager.ReduceGem(buttonPrice);
                    otherDialogsManager.CallUpdateGemsText();
                    UpdateDisplay();
                    gameManager.PlayerToSuper();
                }
                else if (already==false && gameManager.gemsOwned < buttonPrice)
                {
                    otherDialogsManager.GemsPanelFadeIn();
                }         
                break;
            case 3:
                if (already == false && gameManager.gemsOwned>=buttonPrice)
                {
                    levelManager.invinciblePending = true;
                    gameManager.ReduceGem(buttonPrice);
                    otherDialogsManager.CallUpdateGemsText();
                    UpdateDisplay();
                }
                else if (already==false && gameManager.gemsOwned<buttonPrice)
                {
                    otherDialogsManager.GemsPanelFadeIn();
                }
                break;
            case 4:
                if (already == false && gameManager.gemsOwned >= buttonPrice)
                {
                    levelManager.isTimeFrozen = true;
                    gameManager.ReduceGem(buttonPrice);
                    otherDialogsManager.CallUpdateGemsText();
                    UpdateDisplay();
                }
                else if (already == false && gameManager.gemsOwned < buttonPrice)
                {
                    otherDialogsManager.GemsPanelFadeIn();
                }
                break;
            default:
                break;
        }    
    }
}
