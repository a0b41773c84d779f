/*
 * Shuttles the platform between Position1 and Position2 at moveSpeed while isMoving is set and it
 * is not frozen, turning around on arrival. While a Player_Foot trigger overlaps it, it lifts or
 * lowers the player by the platform's vertical step.
 */
using UnityEngine;

public class MovingPlatform : MovableWorldObject
{
    public Transform Position1;
    public Transform Position2;
    public Transform targetPosition;
    public Vector3 oldPos;
    public Vector3 newPos;
    public float moveSpeed;
    public bool isMoving;
    public bool isFrozen;
    public bool isPlayerAttached;
    public PlayerController player;

    void Awake()
    {
        player = FindObjectOfType<PlayerController>();
    }

    // Use this for initialization
    void Start () {

        // The target is set in Start, so Update relies on Start having run; the first leg heads to
        // Position1.
        targetPosition = Position1;		
	}
	
	// Update is called once per frame
	void Update () {

        if(isMoving && !isFrozen)
        {
            oldPos = transform.position;
            transform.position = Vector3.MoveTowards(transform.position, targetPosition.position, moveSpeed * Time.deltaTime);
            newPos = transform.position;

            if(isPlayerAttached)
            {
                // Horizontal platform motion is not passed to the player.
                player.transform.position = new Vector2(player.transform.position.x, player.transform.position.y + (newPos.y - oldPos.y));
            }

            // MoveTowards lands exactly on the target, so these checks fire on the arrival frame
            // and point the platform at the other end.
            if (transform.position == Position1.position)
            {
                targetPosition = Position2;
            }

            if (transform.position == Position2.position)
            {
                targetPosition = Position1;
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
        isFrozen = true;
    }

    public override void Unfreeze()
    {
        isFrozen = false;
    }
    
}
