/*
 * Moves the platform vertically at moveSpeed and wraps it from below bottomPos back to topPos. It
 * carries the player along while a Player_Foot trigger overlaps it. Freeze and Unfreeze stop and
 * restart the motion.
 */
using UnityEngine;

public class CyclicPlatform : MovableWorldObject
{
    //~~~~~~
    //~~movement
    public bool isMoving;
    public bool isPlayerAttached;
    public PlayerController player;
    public float topPos = 16f;
    public float bottomPos = -4f;
    public float moveSpeed = -2f;
    public bool isMovingUp;
    public Vector2 oldPos;
    public Vector2 newPos;

    void Awake()
    {
        player = FindObjectOfType<PlayerController>();        
    }

    void OnEnable()
    {
        isMoving = true;
    }

    void Update()
    {
        if(isMoving)
        {
            //~~move vertically by moveSpeed
            oldPos = transform.position;
            transform.position = new Vector2(transform.position.x, transform.position.y + moveSpeed * Time.deltaTime);

            if(isPlayerAttached)
            {
                // Only the platform's vertical step this frame is added, so the player keeps their
                // own x.
                player.transform.position = new Vector2(player.transform.position.x, player.transform.position.y + (transform.position.y - oldPos.y));
            }

            //~~if below bottom, set position back to top
            if(transform.position.y < bottomPos)
            {
                // With the defaults, a platform at 16 sinking 2 units per second drops below -4
                // after about 10 seconds and is put back at 16. The wrap comes after the carry
                // step, so an attached player is not moved up with it.
                transform.position = new Vector2(transform.position.x, topPos);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Player_Foot"))
        {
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
        isMoving = false;
    }

    public override void Unfreeze()
    {
        isMoving = true;
    }
}
