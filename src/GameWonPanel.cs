using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Animation calls reveal the stars one at a time. Each star shown adds one gem and refreshes the
/// gem count.
/// </summary>
public class GameWonPanel : MonoBehaviour
{
    public LevelManager levelManager;
    public GameManager gameManager;
    public Animator anim;
    public Text gemsText;
    public AdManager adManager;
    public GameSoundManager gameSoundManager;

    public void Awake()
    {
        levelManager = FindObjectOfType<LevelManager>();
        anim = GetComponent<Animator>();
        // Found by the exact object names "GameManager" and "AdManager". Renaming either object
        // breaks this lookup.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        adManager = GameObject.Find("AdManager").GetComponent<AdManager>();
        gameSoundManager = FindObjectOfType<GameSoundManager>();
    }

    //// Functions to call from animation ////
    public void ShowAd()
    {
        levelManager.CheckInterstitial();
    }

    // Star 1 is always displayed.
    public void DisplayStar1()
    {
        // Star managed.
        gameManager.AddGem(1);
        // "0000" pads to four digits, so 7 gems shows as 0007. Counts above 9999 show every digit.
        gemsText.text = gameManager.gemsOwned.ToString("0000");

        // Star 1 animation
        anim.SetBool("isStar1", true);

        // Sound managed
        gameSoundManager.Play("starAppears");

        // Show Banner
        adManager.ShowBanner();
    }

    // Star 2 is shown when at least two stars were earned.
    public void CheckStar2()
    {
        // If player earned star 2, 
        if (levelManager.starsEarned >= 2)
        {
            // Star managed.
            gameManager.AddGem(1);
            gemsText.text = gameManager.gemsOwned.ToString("0000");

            // Star 2 animation
            anim.SetBool("isStar2", true);

            // Sound managed
            gameSoundManager.Play("starAppears");
        }
        // If star 2 is not earned,
        else
        {
            // Directly go to button
            anim.SetBool("isButton", true);
        }
    }

    // Star 3 is shown when three stars were earned.
    public void CheckStar3()
    {
        // If player earned star 3,
        if (levelManager.starsEarned == 3)
        {
            // Star managed.
            gameManager.AddGem(1);
            gemsText.text = gameManager.gemsOwned.ToString("0000");

            // Star 3 animation
            anim.SetBool("isStar3", true);

            // Sound managed
            gameSoundManager.Play("starAppears");
        }
        // If star 3 is not earned,
        else
        {
            // Directly go to button
            anim.SetBool("isButton", true);
        }
    }

    public void ButtonsFadeIn()
    {
        anim.SetBool("isButton", true);
    }
}
