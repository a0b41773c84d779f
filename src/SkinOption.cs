/*
 * Drives one skin button, chosen by skinNo: 0 is the free default skin, and 1 to 5 each have an
 * unlock flag in GameManager and a gem price. UpdateDisplay shows either a locked button, with gem
 * icon, lock and price and the radiation object hidden, or an unlocked one, with the radiation
 * object shown and the selected or plain sprite depending on GameManager.skinSelected.
 * ButtonPressed buys the skin with gems, opens the gem panel when gems are short, or selects an
 * owned skin and then redraws every button found in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class SkinOption : MonoBehaviour
{

    public GameManager gameManager;
    public GameSoundManager gameSoundManager;
    public GameObject radiation;
    public OtherDialogsManager otherDialogsManager;
    public AudioSource audioSource;

    public int skinNo;
    public int skinPrice;
    public Sprite locked;
    public Sprite unlocked;
    public Sprite selected;
    public Text priceText;
    public Image gemImage;
    public Image lockedImage;
    public Image buttonImage;

    /// <summary>
    /// Every SkinOption in the scene, this one included, used to redraw all buttons after the
    /// selection changes; FindObjectsOfType skips inactive objects, so a button that is inactive
    /// when this Awake runs is never redrawn through this array.
    /// </summary>
    public SkinOption[] skinOptions;
    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        gameSoundManager = GameObject.Find("GameSoundManager").GetComponent<GameSoundManager>();
        otherDialogsManager = FindObjectOfType<OtherDialogsManager>();
        audioSource = GetComponent<AudioSource>();
        // UpdateDisplay runs here in Awake, so gameManager must be found first, because it reads
        // the unlock flags and skinSelected.
        UpdateDisplay();
        // Other buttons may not have run their own Awake yet, which does no harm because only
        // references are stored here.
        skinOptions = FindObjectsOfType<SkinOption>();
    }
    
    private void UpdateDisplay()
    {
        // Any skinNo outside 0 to 5 leaves the button untouched.
        switch (skinNo)
        {
            // Skin 0 has no unlock flag, so it is always drawn unlocked and never shows a price.
            case 0:
                gemImage.enabled = false;
                lockedImage.enabled = false;
                priceText.enabled = false;
                radiation.SetActive(true);
                // A button gets the selected sprite only when skinSelected equals its own number.
                if (gameManager.skinSelected==0)
                {
                    buttonImage.sprite = selected;
                }
                else
                    buttonImage.sprite = unlocked;
                break;
            case 1:
                // Each skin from 1 to 5 repeats this pattern with its own unlock flag in
                // GameManager; only the flag name and the compared number change.
                if (gameManager.PyjamasUnlocked==true)
                {
                    gemImage.enabled = false;
                    lockedImage.enabled = false;
                    priceText.enabled = false;
                    radiation.SetActive(true);
                    if (gameManager.skinSelected == 1)
                    {
                        buttonImage.sprite = selected;
                    }
                    else
                        buttonImage.sprite = unlocked;
                }
                else
                {
                    // The locked look leaves buttonImage.sprite as it was; only the overlays,
                    // price text and radiation object change.
                    gemImage.enabled = true;
                    lockedImage.enabled = true;
                    priceText.enabled = true;
                    priceText.text = skinPrice.ToString();
                    radiation.SetActive(false);
                }
                break;
            case 2:
                if (gameManager.PirateUnlocked == true)
                {
                    gemImage.enabled = false;
                    lockedImage.enabled = false;
                    priceText.enabled = false;
                    radiation.SetActive(true);
                    if (gameManager.skinSelected == 2)
                    {
                        buttonImage.sprite = selected;
                    }
                    else
                        buttonImage.sprite = unlocked;
                }
                else
                {
                    gemImage.enabled = true;
                    lockedImage.enabled = true;
                    priceText.enabled = true;
                    priceText.text = skinPrice.ToString();
                    radiation.SetActive(false);
                }
                break;
            case 3:
                if (gameManager.BearUnlocked == true)
                {
                    gemImage.enabled = false;
                    lockedImage.enabled = false;
                    priceText.enabled = false;
                    radiation.SetActive(true);
                    if (gameManager.skinSelected == 3)
                    {
                        buttonImage.sprite = selected;
                    }
                    else
                        buttonImage.sprite = unlocked;
                }
                else
                {
                    gemImage.enabled = true;
                    lockedImage.enabled = true;
                    priceText.enabled = true;
                    priceText.text = skinPrice.ToString();
                    radiation.SetActive(false);
                }
                break;
            case 4:
                if (gameManager.GentlemanUnlocked == true)
                {
                    gemImage.enabled = false;
                    lockedImage.enabled = false;
                    priceText.enabled = false;
                    radiation.SetActive(true);
                    if (gameManager.skinSelected == 4)
                    {
                        buttonImage.sprite = selected;
                    }
                    else
                        buttonImage.sprite = unlocked;
                }
                else
                {
                    gemImage.enabled = true;
                    lockedImage.enabled = true;
                    priceText.enabled = true;
                    priceText.text = skinPrice.ToString();
                    radiation.SetActive(false);
                }
                break;
            case 5:
                if (gameManager.NinjaUnlocked == true)
                {
                    gemImage.enabled = false;
                    lockedImage.enabled = false;
                    priceText.enabled = false;
                    radiation.SetActive(true);
                    if (gameManager.skinSelected == 5)
                    {
                        buttonImage.sprite = selected;
                    }
                    else
                        buttonImage.sprite = unlocked;
                }
                else
                {
                    gemImage.enabled = true;
                    lockedImage.enabled = true;
                    priceText.enabled = true;
                    priceText.text = skinPrice.ToString();
                    radiation.SetActive(false);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Static, so one dictionary is shared by every SkinOption; each purchase overwrites its single
    /// skin_no key before sending the SkinUnlocked event.
    /// </summary>
    static Dictionary<string, object> dict = new Dictionary<string, object>();
    public void ButtonPressed()
    {
        // The click sound plays on every press, before and regardless of which branch below runs.
        if (gameManager.IsSoundEnabled==true)
        {
            audioSource.Play();
        }
        // An unlocked skin that is already selected matches no branch, so a press on it only plays
        // the click sound.
        switch (skinNo)
        {
            case 0:
                // Skin 0 has nothing to buy, so its only action is selecting it.
                if (gameManager.skinSelected != 0)
                {
                    gameManager.SelectSkin(0);
                    // All buttons are redrawn, not just this one, so the previously selected
                    // button drops its selected sprite.
                    foreach (SkinOption btns in skinOptions)
                    {
                        btns.UpdateDisplay();
                    }
                }            
                break;
            case 1:
                // Buying: with 500 gems and skinPrice 300 this branch runs, and the analytics
                // event fires first, then the unlock, then ReduceGem(300) and the gem text
                // refresh.
                if (gameManager.PyjamasUnlocked == false && gameManager.gemsOwned>=skinPrice)
                {
                    dict["skin_no"] = 1;
                    Analytics.CustomEvent("SkinUnlocked", dict);
                    gameManager.unlockPyjamas();
                    // The gem cost is deducted after the unlock call, and CallUpdateGemsText then
                    // refreshes the shown balance.
                    gameManager.ReduceGem(skinPrice);
                    otherDialogsManager.CallUpdateGemsText();
                    // Only this button is redrawn after a purchase; the other buttons are redrawn
                    // only through the selection branch, which runs on a later press while
                    // skinSelected differs.
                    UpdateDisplay();
                    
                    
                }
                else if (gameManager.PyjamasUnlocked == false && gameManager.gemsOwned < skinPrice)
                {
                    // Short of gems, for example 299 against a price of 300, the gem shop panel
                    // opens and nothing is bought.
                    otherDialogsManager.GemsPanelFadeIn();
                }
                else if (gameManager.PyjamasUnlocked == true && gameManager.skinSelected!=1)
                {
                    // An owned skin that is not current becomes selected, then every button
                    // redraws to move the selected sprite.
                    gameManager.SelectSkin(1);
                    foreach (SkinOption btns in skinOptions)
                    {
                        btns.UpdateDisplay();
                    }
                }
                break;
            case 2:
                // Same three-way choice as skin 1, keyed on PirateUnlocked: buy, open the gem
                // panel, or select.
                if (gameManager.PirateUnlocked == false && gameManager.gemsOwned >= skinPrice)
                {
                    dict["skin_no"] = 2;
                    Analytics.CustomEvent("SkinUnlocked", dict);
                    gameManager.unlockPirate();
                    gameManager.ReduceGem(skinPrice);
                    otherDialogsManager.CallUpdateGemsText();
                    UpdateDisplay();

                   
                }
                else if (gameManager.PirateUnlocked == false && gameManager.gemsOwned < skinPrice)
                {
                    otherDialogsManager.GemsPanelFadeIn();
                }
                else if (gameManager.PirateUnlocked == true && gameManager.skinSelected != 2)
                {
                    gameManager.SelectSkin(2);
                    foreach (SkinOption btns in skinOptions)
                    {
                        btns.UpdateDisplay();
                    }
                }
                break;
            case 3:
                // Same pattern with BearUnlocked, and skin number 3 in the analytics event.
                if (gameManager.BearUnlocked == false && gameManager.gemsOwned >= skinPrice)
                {
                    dict["skin_no"] = 3;
                    Analytics.CustomEvent("SkinUnlocked", dict);
                    gameManager.unlockBear();
                    gameManager.ReduceGem(skinPrice);
                    otherDialogsManager.CallUpdateGemsText();
                    UpdateDisplay();

                    
                }
                else if (gameManager.BearUnlocked == false && gameManager.gemsOwned < skinPrice)
                {
                    otherDialogsManager.GemsPanelFadeIn();
                }
                else if (gameManager.BearUnlocked == true && gameManager.skinSelected != 3)
                {
                    gameManager.SelectSkin(3);
                    foreach (SkinOption btns in skinOptions)
                    {
                        btns.UpdateDisplay();
                    }
                }
                break;
            case 4:
                // Same pattern with GentlemanUnlocked, and skin number 4 in the analytics event.
                if (gameManager.GentlemanUnlocked == false && gameManager.gemsOwned >= skinPrice)
                {
                    dict["skin_no"] = 4;
                    Analytics.CustomEvent("SkinUnlocked", dict);
                    gameManager.unlockGentleman();
                    gameManager.ReduceGem(skinPrice);
                    otherDialogsManager.CallUpdateGemsText();
                    UpdateDisplay();

                    
                }
                else if (gameManager.GentlemanUnlocked == false && gameManager.gemsOwned < skinPrice)
                {
                    otherDialogsManager.GemsPanelFadeIn();
                }
                else if (gameManager.GentlemanUnlocked == true && gameManager.skinSelected != 4)
                {
                    gameManager.SelectSkin(4);
                    foreach (SkinOption btns in skinOptions)
                    {
                        btns.UpdateDisplay();
                    }
                }
                break;

            case 5:
                // Same pattern with NinjaUnlocked, and skin number 5 in the analytics event.
                if (gameManager.NinjaUnlocked == false && gameManager.gemsOwned >= skinPrice)
                {
                    dict["skin_no"] = 5;
                    Analytics.CustomEvent("SkinUnlocked", dict);
                    gameManager.unlockNinja();
                    gameManager.ReduceGem(skinPrice);
                    otherDialogsManager.CallUpdateGemsText();
                    UpdateDisplay();

                    
                }
                else if (gameManager.NinjaUnlocked == false && gameManager.gemsOwned < skinPrice)
                {
                    otherDialogsManager.GemsPanelFadeIn();
                }
                else if (gameManager.NinjaUnlocked == true && gameManager.skinSelected != 5)
                {
                    // Same selection path as the other skins; skinOptions must still hold every
                    // button for the redraw to reach them all.
                    gameManager.SelectSkin(5);
                    foreach (SkinOption btns in skinOptions)
                    {
                        btns.UpdateDisplay();
                    }
                }
                break;
            default:
                break;
        }
    }
}
