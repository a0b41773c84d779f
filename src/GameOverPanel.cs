/*
 * Finds the level manager and the Animator on wake, and ShowAd passes the call to the level
 * manager's interstitial check.
 */
using UnityEngine;

public class GameOverPanel : MonoBehaviour
{
    public LevelManager levelManager;
    public Animator anim;
    void Awake()
    {
        levelManager = FindObjectOfType<LevelManager>();
        anim = GetComponent<Animator>();
    }

    public void ShowAd()
    {
        levelManager.CheckInterstitial();
    }
}
