/*
 * Sends a press on one gem-pack button to the matching IAPManager purchase method, chosen by
 * buttonNo from 1 to 6; any other value only plays the click sound. Start finds the managers by
 * GameObject name, so a press must not come before Start has run.
 */
using UnityEngine;

public class GemOption : MonoBehaviour
{
    public GameManager gameManager;
    public OtherDialogsManager otherDialogsManager;
    public GameSoundManager gameSoundManager;
    public IAPManager iapManager;
    public AudioSource audioSource;

    public int buttonNo;

    private void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        otherDialogsManager = GameObject.Find("OtherDialogsManager").GetComponent<OtherDialogsManager>();
        gameSoundManager = GameObject.Find("GameSoundManager").GetComponent<GameSoundManager>();
        iapManager = GameObject.Find("IAPManager").GetComponent<IAPManager>();
        audioSource = GetComponent<AudioSource>();
    }
    public void ButtonPressed()
    {
        if (gameManager.IsSoundEnabled==true)
        {
            audioSource.Play();
        }
        // The pack bought depends only on buttonNo, so two buttons with the same number buy the
        // same pack.
        switch (buttonNo)
        {
            case 1:
                iapManager.Buy100gems();
                break;
            case 2:
                iapManager.Buy228gems();
                break;
            case 3:
                iapManager.Buy588gems();
                break;
            case 4:
                iapManager.Buy1338gems();
                break;
            case 5:
                iapManager.Buy2888gems();
                break;
            case 6:
                iapManager.Buy8688gems();
                break;
            default:
                break;
        }
    }
}
