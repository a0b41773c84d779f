/*
 * A player projectile launched through SetSpeed, which resets its collider, physics and skin
 * animation and sends it left or right. The first trigger it meets while canCollide is set makes
 * it explode. Monsters and some obstacles get GotHit, while activators and shredders deactivate
 * it. Each time, the body is stopped and the collider turned off. Freeze stores and zeroes the
 * velocity, and Unfreeze restores it unless the shot has already exploded.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player_Projectile : MovableWorldObject {

    //~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
    //~~Animator parameters stored in int hashes
    public int isExploding_hash = Animator.StringToHash("isExploding");
    /// <summary>
    /// Animator names are hashed once per instance, and Play and SetBool take these ints.
    /// </summary>
    public int player_fireball_bear = Animator.StringToHash("player_fireball_bear");
    public int player_fireball_gentleman = Animator.StringToHash("player_fireball_gentleman");
    public int player_fireball_ninja = Animator.StringToHash("player_fireball_ninja");
    public int player_fireball_defaultskin = Animator.StringToHash("player_fireball_defaultskin");
    
    [Header("Components and GameObjects")]
    public Rigidbody2D rb2D;
    public Animator anim;
    public CircleCollider2D circleCol;
    public GameManager gameManager;
    public LevelManager levelManager;
    public GameSoundManager gameSoundManager;

    [Header("States and Properties")]
    public float moveSpeed;
    public bool Frozen;
    public bool exploding;
    public bool canCollide;
    public Vector2 velocityBeforeFreeze;
    public Vector2 rightVelocity;
    public Vector2 leftVelocity;
    public Vector2 zeroVector2 = Vector2.zero;



	// Use this for initialization
	void Awake () {

        anim = GetComponent<Animator>();
        gameManager = FindObjectOfType<GameManager>();
        gameSoundManager = FindObjectOfType<GameSoundManager>();
        levelManager = FindObjectOfType<LevelManager>();
        circleCol = GetComponent<CircleCollider2D>();
        rb2D = GetComponent<Rigidbody2D>();
        // Both velocities are fixed from moveSpeed at wake-up. For example, moveSpeed 8 gives (8,
        // 0) and (-8, 0), and changing moveSpeed later has no effect.
        rightVelocity = new Vector2(moveSpeed, 0);
        leftVelocity = new Vector2(-moveSpeed, 0);
    }
	
	void Initialize () {

        circleCol.enabled = true;
        rb2D.isKinematic = false;
        Frozen = false;

        // Guarded so SetBool is not called while the animator's object is inactive.
        if (anim.gameObject.activeSelf)
        {
            anim.SetBool(isExploding_hash, false);
        }

        // skinSelected 3, 4 and 5 pick their own clips, and any other value, 0 included, uses the
        // default skin.
        switch (gameManager.skinSelected)
        {
            case 3: anim.Play(player_fireball_bear);
                break;
            case 4: anim.Play(player_fireball_gentleman);
                break;
            case 5: anim.Play(player_fireball_ninja);
                break;

            default: anim.Play(player_fireball_defaultskin);
                break;
        }
    }

    /// <summary>
    /// Initialize runs first, so a projectile launched again loses its earlier explosion and frozen
    /// state before it gets a velocity.
    /// </summary>
    public void SetSpeed(bool faceRight)
    {
        exploding = false;
        Initialize();

        if(faceRight)
        {
            rb2D.velocity = rightVelocity;
        }

        else
        {
            rb2D.velocity = leftVelocity;
        }

        canCollide = true;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if(canCollide)
        {
            if (col.gameObject.CompareTag("MonsterBallKnock"))
            {
                Monster monster = col.gameObject.GetComponent<Monster>();
                monster.GotHit();
            }

            else if (col.gameObject.CompareTag("MovingObstacle_Killed_By_Ball_Swipe"))
            {
                MovableWorldObject movObs = col.gameObject.GetComponent<MovableWorldObject>();
                movObs.GotHit();
            }

            else if (col.gameObject.CompareTag("Activator") || col.gameObject.CompareTag("Left_Shredder"))
            {
                DestroyIt();
            }

            else
            {
                gameSoundManager.Play("bulletExplodes");
            }

            // Every branch above, plain walls included, ends in the explosion. After DestroyIt the
            // object is inactive, so this check skips the animator.
            if (anim.gameObject.activeSelf)
            {
                anim.SetBool(isExploding_hash, true);
            }

            // Stopping the body and disabling the collider keeps further triggers from reaching
            // this handler.
            rb2D.velocity = zeroVector2;
            rb2D.isKinematic = true;
            circleCol.enabled = false;
            exploding = true;
        }
        
    }

    public void DestroyIt()
    {
        gameObject.SetActive(false);
        canCollide = false;
        
    }

    public override void Freeze()
    {
        // canCollide is cleared on every call, but the rest runs only once, so a repeated Freeze
        // cannot overwrite velocityBeforeFreeze with zero.
        canCollide = false;

        if (!Frozen)
        {
            circleCol.enabled = false;
            velocityBeforeFreeze = rb2D.velocity;
            rb2D.isKinematic = true;
            rb2D.velocity = zeroVector2;
            anim.speed = 0;
            Frozen = true;
        }
    }

    public override void Unfreeze()
    {
        // An exploded projectile stays stopped with its collider off; only its animation resumes
        // so the explosion can finish.
        if(!exploding)
        {
            rb2D.velocity = velocityBeforeFreeze;
            rb2D.isKinematic = false;
            circleCol.enabled = true;
            canCollide = true;
        }
        
        anim.speed = 1;
        Frozen = false;
    }
}
