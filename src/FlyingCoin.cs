/*
 * Deactivates the coin a set time after SetDestroyTimeLeft restarts its jump animation and loads
 * destroyTime into the countdown; Freeze and Unfreeze pause and resume only the animation through
 * its speed.
 */
using UnityEngine;

public class FlyingCoin : MovableWorldObject
{
    public float destroyTime;
    public float destroyTimeLeft;

    public Animator anim;
    public PlayerController player;
    public LevelManager levelMan;

    void Awake()
    {
        anim = GetComponentInChildren<Animator>();
        player = FindObjectOfType<PlayerController>();
        levelMan = FindObjectOfType<LevelManager>();
    }

    public void SetDestroyTimeLeft()
    {
        anim.Play("coin_rewarded_jump", -1, 0);
        destroyTimeLeft = destroyTime;
    }


    public override void Freeze()
    {
        anim.speed = 0;
    }
    public override void Unfreeze()
    {
        anim.speed = 1;
    }

    
    // Update is called once per frame
    void Update()
    {
        // Counts down only during InGame play outside player transition freezes; a countdown at
        // zero or below means no timer runs.
        if (destroyTimeLeft > 0 && !player.isTransitionFrozen && levelMan.gameState == LevelManager.GameStates.InGame)
        {
            destroyTimeLeft -= Time.deltaTime;

            if(destroyTimeLeft <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
