/*
 * Spins about its z axis and hurts a player who is not invincible on contact. Awake picks one of
 * four sprites from isLong and isSea, and sets the box collider's x offset and width for the long
 * or short length. FixedUpdate turns it every physics step unless isFrozen is set; OnEnable and
 * Unfreeze clear the flag, and Freeze sets it.
 */
using UnityEngine;

public class RotatingFireStick : MovableWorldObject
{
    public float rotateVelocity;
    public LevelManager levelManager;
    public SpriteRenderer spriteRend;
    public bool isFrozen;

    public bool isLong;
    public bool isSea;
    public bool isClockWise;
    public Sprite long_ground;
    public Sprite short_ground;
    public Sprite long_sea;
    public Sprite short_sea;

    public float longColOffset;
    public float longColSize;
    public float shortColOffset;
    public float shortColSize;

    public BoxCollider2D boxCol;

    void Awake()
    {
        levelManager = FindObjectOfType<LevelManager>();
        spriteRend = GetComponent<SpriteRenderer>();

        boxCol = GetComponent<BoxCollider2D>();

        // The four branches cover every isLong/isSea combination; isLong alone decides the
        // collider size, and isSea only changes the sprite.
        if(!isLong && !isSea)
        {
            spriteRend.sprite = short_ground;
            // Only x is replaced; the y offset and height keep whatever the component already had.
            boxCol.offset = new Vector2(shortColOffset, boxCol.offset.y);
            boxCol.size = new Vector2(shortColSize, boxCol.size.y);
        }
        else if(!isLong && isSea)
        {
            spriteRend.sprite = short_sea;
            boxCol.offset = new Vector2(shortColOffset, boxCol.offset.y);
            boxCol.size = new Vector2(shortColSize, boxCol.size.y);
        }
        else if(isLong && !isSea)
        {
            spriteRend.sprite = long_ground;
            boxCol.offset = new Vector2(longColOffset, boxCol.offset.y);
            boxCol.size = new Vector2(longColSize, boxCol.size.y);
        }
        else if(isLong && isSea)
        {
            spriteRend.sprite = long_sea;
            boxCol.offset = new Vector2(longColOffset, boxCol.offset.y);
            boxCol.size = new Vector2(longColSize, boxCol.size.y);
        }
    }

    void OnEnable()
    {
        isFrozen = false;
    }

    void FixedUpdate()
    {
        if(!isFrozen)
        {
            if(isClockWise)
            {
                // Turns rotateVelocity degrees a second about z.
                transform.Rotate(0f, 0f, -rotateVelocity * Time.deltaTime);
            }
            else
            {
                // A positive z angle turns counterclockwise; in FixedUpdate Time.deltaTime is the
                // fixed step, so rotateVelocity 90 with a 0.02 s step turns 1.8 degrees per step.
                transform.Rotate(0f, 0f, rotateVelocity * Time.deltaTime);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.CompareTag("Player"))
        {
            PlayerController player = col.gameObject.GetComponent<PlayerController>();

            if(!player.isInvincible)
            {
                player.GotHit();
            }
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
