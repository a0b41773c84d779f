/*
 * Hurts the player on touch unless they are invincible or still in hurt grace time, and is removed
 * by the left shredder; freezing only disables its collider.
 */
using UnityEngine;

public class Spike : MovableWorldObject
{
    PlayerController player;
    public BoxCollider2D boxCol;

    void Awake()
    {
        player = FindObjectOfType<PlayerController>();
        boxCol = GetComponent<BoxCollider2D>();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.CompareTag("Player"))
        {
            if(player.isInvincible)
            {
                // An invincible player passes through unharmed, and the spike stays.
                return;
            }
            else if(player.HurtInvincibleTimeLeft <= 0)
            {
                player.GotHit();
            }
        }
        else if(col.gameObject.CompareTag("Left_Shredder"))
        {
            gameObject.SetActive(false);
        }
    }

    public override void Unfreeze()
    {
        boxCol.enabled = true;
    }

    public override void Freeze()
    {
        boxCol.enabled = false;
    }
}
