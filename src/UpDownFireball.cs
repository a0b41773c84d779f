/*
 * Rises from a low point to a high point and falls back, hurting a player who is not invincible.
 * Update cycles through three steps: wait, rise until above highestPosition, then fall until
 * strictly below lowestPosition, which resets the wait to waitDuration. Freeze halts movement and
 * animation through isMoving; Unfreeze, also run by OnEnable, resumes both.
 */
using UnityEngine;

public class UpDownFireball : MovableWorldObject
{
    public Transform lowestPosition;
    public Transform highestPosition;

    public bool isMoving;
    public bool isToHighest;
    public float moveSpeed;

    public LevelManager levelManager;
    public Animator anim;
    public PlayerController player;
    public GameSoundManager gameSoundManager;

    public Vector3 zeroPos = new Vector3(0, 0, 0);
    public float waitDuration;
    public float waitLeft;
    public Camera cam;

    void Awake()
    {
        player = FindObjectOfType<PlayerController>();
        levelManager = FindObjectOfType<LevelManager>();
        gameSoundManager = FindObjectOfType<GameSoundManager>();
        anim = GetComponent<Animator>();
        cam = Camera.main;
    }

    void OnEnable()
    {
        Unfreeze();
        isToHighest = true;
        // The first rise after enabling waits a fixed 0.1 s rather than waitDuration.
        waitLeft = 0.1f;
    }

    void Update()
    {
        if(isMoving)
        {
            if(isToHighest && waitLeft <= 0)
            {
                transform.position = new Vector2(transform.position.x, transform.position.y + (moveSpeed * Time.deltaTime));
                transform.localScale = new Vector2(1f, 1f);

                if(transform.position.y > highestPosition.position.y)
                {      
                    isToHighest = false;
                }
            }
            else if(isToHighest && waitLeft > 0)
            {
                waitLeft -= Time.deltaTime;
                if(waitLeft <= 0)
                {
                    // Viewport point (0,0) maps to the bottom-left corner, so the sound plays only
                    // when the fireball is not left of the camera view.
                    if (transform.position.x >= cam.ViewportToWorldPoint(zeroPos).x)
                    {
                        gameSoundManager.Play("fireball");
                    }
                }
            }
            else if(!isToHighest)
            {
                transform.position = new Vector2(transform.position.x, transform.position.y - (moveSpeed * Time.deltaTime));
                // A y scale of -1 flips the sprite upside down while falling; rising sets it back
                // to 1.
                transform.localScale = new Vector2(1f, -1f);

                if(transform.position.y <= lowestPosition.position.y)
                {
                    // The turn needs a strictly lower y. Both ends overshoot by up to one frame's
                    // step: speed 5 at 0.02 s moves 0.1 per frame.
                    if (transform.position.y < lowestPosition.position.y)
                    {
                        isToHighest = true;
                        waitLeft = waitDuration;
                    }
                }
            }

            
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag == "Player")
        {
            if(!player.isInvincible)
            {
                player.GotHit();
            }
        }
        else if (col.gameObject.CompareTag("Left_Shredder"))
        {
            transform.parent.gameObject.SetActive(false);
        }
    }

    public override void Freeze()
    {
        isMoving = false;
        anim.speed = 0;
    }

    public override void Unfreeze()
    {
        anim.speed = 1;
        isMoving = true;
    }
}
