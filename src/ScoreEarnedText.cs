/*
 * Shows a score number on the first Text found on this object or its children, and lets callers
 * pause or resume its Animator by setting speed to 0 or 1; Destroyit only deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreEarnedText : MonoBehaviour
{
    private Text[] scoretexts;
    private Text scoretext;
    public Animator anim;
    void Awake()
    {
        scoretexts = GetComponentsInChildren<Text>();
        scoretext = scoretexts[0];
        anim = GetComponent<Animator>();
    }

    public void ShowScore(int score)
    {
        scoretext.text = score.ToString();
    }

    public void Destroyit()
    {
        gameObject.SetActive(false);
    }

    public void Freeze()
    {
        anim.speed = 0;
    }
    public void Unfreeze()
    {
        anim.speed = 1;
    }    
}
