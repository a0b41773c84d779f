/*
 * Starts falling at YVelocity per second the first time a Player_Foot trigger touches it and keeps
 * falling. While the player is attached it moves them by the same amount, and Freeze pauses both
 * motions.
 */
using UnityEngine;

public class Falling_Platform : MovableWorldObject
{
    public bool isFalling;
    public bool isFrozen;
    public float YVelocity;
    public PlayerController player;
    public bool isPlayerAttached;

    void Awake()
    {
        isFalling = false;
        player = FindObjectOfType<PlayerController>();
        isPlayerAttached = false;
    }

    void Update()
    {
        if (isFalling && !isFrozen)
        {
            transform.position = new Vector2(transform.position.x, transform.position.y + YVelocity * Time.deltaTime);
        }

        // The player moves by YVelocity, not by the platform's real step; in this class
        // isPlayerAttached is only set true together with isFalling, so the two stay in step.
        if (isPlayerAttached && !isFrozen)
        {
            player.transform.position = new Vector2(player.transform.position.x, player.transform.position.y + YVelocity * Time.deltaTime);
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Player_Foot"))
        {
            isFalling = true;
            isPlayerAttached = true;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Player_Foot"))
        {       
            isPlayerAttached = false;            
        }
    }

    public override void Freeze()
    {
        isFrozen = true;
    }

    public override void Unfreeze()
    {
        isFrozen = false;
    }
}
