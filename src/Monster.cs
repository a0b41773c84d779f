using UnityEngine;

/// <summary>
/// Base enemy: frozen until an Activator trigger, walks at MoveSpeed, turns at walls and at edge
/// markers, and dies by stomp or side hit.
/// </summary>
public class Monster : MonoBehaviour
{
   [Header("Components and Objects")]

    // Components
    public Animator anim;
    public Rigidbody2D rb2D;
    public SpriteRenderer spriteRend;
    public BoxCollider2D boxCol;  
    public Transform trans;
    public Vector3 vectorZero;  
    protected Color color;

    // Levels
    public LevelManager levelManager;

    // Game Manager
    public GameManager gameManager;

    //Sound Manager
    public GameSoundManager gameSoundManager;

    // Player
    public PlayerController player;
    public Rigidbody2D playerRb2D;

    [Header("General States and Parameters")]
    
    // Monster and States
    public float MoveSpeed;
    public bool appeared;
    public bool isDying;
    public bool frozen;
    public Vector2 velocityBeforeFreeze;
    public bool isSmart;
    public bool canHarmPlayer;
    public Transform leftmost;
    public Transform rightmost;
    
    [Header("Side Collision Detection")]
    public bool isColliding;
    public Transform castStartPoint;
    public Transform castEndPoint;
    public LayerMask layermask;

    [Header("Player Stomp Detection")]
    public bool stompable;
    public Transform stompLevel;
    public float PlayerBounceForce;
    public bool isStomped;
    public bool isFading;
    public float WaitSecBeforeFade;
    public float WaitSecBeforeFadeLeft;
    public float FadeRate;
    public float FadeLeft;

    // Hash Codes for Animations (for better performance)
    public int isKilled_hash = Animator.StringToHash("isKilled");
    public int isStomped_hash = Animator.StringToHash("isStomped");

    [Header("Score Value of Monster")]
    public int KillScoreValue;

    // Start is called before the first frame update
    void Awake()
    {    
        Initialization();
        
    }

    // Initialization for monster
    public virtual void Initialization() {
        //Assign pre-defined components to the various pre-established variables for easy retrieval in later usage
        rb2D = GetComponentInParent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        spriteRend = GetComponent<SpriteRenderer>();
        boxCol = GetComponent<BoxCollider2D>();
        trans = GetComponent<Transform>();
        vectorZero = Vector2.zero;
        levelManager = FindObjectOfType<LevelManager>();
        gameSoundManager = FindObjectOfType<GameSoundManager>();
        gameManager = FindObjectOfType<GameManager>();
        player = FindObjectOfType<PlayerController>();
        playerRb2D = player.GetComponent<Rigidbody2D>();     

        // State variable initialization
        isDying = false;
        canHarmPlayer = true;

        // Stomp level detection points
        stompLevel = trans.Find("StompLevel").transform;

        // Monster initial x velocity
        rb2D.velocity = new Vector2(MoveSpeed, 0);

        // Freeze monster until activator
        Freeze();
    }  

    // Update is called once per frame
    void Update()
    {  
        // If monster has appeared already, game is at InGame state, monster not dying and not frozen
        if (levelManager.gameState == LevelManager.GameStates.InGame) {
            if (appeared && !isDying && !frozen) {
                // Set monster to move left after activator, once per setting
                if (rb2D.velocity.x != MoveSpeed) {
                    rb2D.velocity = new Vector2(MoveSpeed, rb2D.velocity.y);
                }

                // If monster walks straight to player, it will detect obstacle and turn around
                DetectSideCollide();

                // Make the monster intelligent (i.e. will change direction when near cliff) but will not affect Q monster
                if (isSmart) {
                // Turns backward when trying to move out of leftmost position
                    if (transform.parent.transform.position.x < leftmost.position.x && MoveSpeed < 0) {   
                        MoveSpeed *= -1;
                        trans.parent.localScale = new Vector2(trans.parent.localScale.x * -1, trans.parent.localScale.y);
                        return;
                    }
                }

                // Make the monster intelligent (i.e. will change direction when near cliff) but will not affect Q monster
                if (isSmart) {
                // Turns backward when trying to move out of rightmost position
                    if (transform.parent.transform.position.x > rightmost.position.x && MoveSpeed > 0) {                              
                        MoveSpeed *= -1;
                        trans.parent.localScale = new Vector2(trans.parent.localScale.x * -1, trans.parent.localScale.y);
                    }                         
                }
            }
        
            else if (isStomped && !frozen) {
                DetectFadeWait();
            }

            else if (isFading && !frozen) {
                Fading();
            }
        }
    }
        
    // Method to identify when player has hit monster (also with layer)
    private void OnTriggerEnter2D (Collider2D col) {
        // When activator crosses, monster move (ONCE!!)
        if (col.gameObject.CompareTag("Activator")) {
            if (appeared == false) {
                appeared = true;
                Unfreeze();
            }
        }

    // When player crosses (the monster need not be appeared already)
        else if (col.gameObject.CompareTag("Player")) {      
            // If player is on the top of monster (hit head first) & monster can be stomped
            if (stompable && col.transform.position.y > stompLevel.position.y) {
                // If player is not invincible or player is falling onto the monster, the monster gets stomped
                if (player.HurtInvincibleTimeLeft <= 0 || player.playerVelocity.y < 0) {
                    // Falling onto a monster stomps it even during hurt invincibility.
                    StompedByPlayer(col);      
                }                   
            }

        // If player is not head attacking from top
            else {
        
            // If player is invincible & touched monster side
                if (player.isInvincible) {                   
                    // An invincible player kills a monster by touching its side.
                    GotHit();
                }
            
            // If player is non invincible, not injured & monster can harm player, player gets injured
                else  if (player.HurtInvincibleTimeLeft <= 0 && canHarmPlayer == true) {
                    player.GotHit();
                }     
            }          
        }

    // When wall collides with left_shredder
        else if (col.gameObject.CompareTag("Left_Shredder")) {
            // Monsters that reach the left shredder are switched off.
            transform.parent.gameObject.SetActive(false);
        }

    }
    
    // Draw lines for detecting side walls
    private void OnDrawGizmos() {      
      Gizmos.DrawLine(castStartPoint.position, castEndPoint.position);  
    }

    // Detect side collide (i.e. detect wall)
    public virtual void DetectSideCollide()
    {
        // The own collider is turned off during the linecast so the cast cannot hit the monster
        // itself.
        boxCol.enabled = false;
        isColliding = Physics2D.Linecast(castStartPoint.position, castEndPoint.position, layermask);
        boxCol.enabled = true;

        if (isColliding)
        {
            MoveSpeed *= -1;
            // The parent's x scale is negated so the sprite and both cast points turn with the new
            // direction.
            trans.parent.localScale = new Vector2(trans.parent.localScale.x * -1, trans.parent.localScale.y);
        }
    }


    // Monster gets hit by player from side
    public virtual void GotHit() {
        
        // Reset monster's ability to attack
        canHarmPlayer = false;
        
        // Play sound and animation for monster being killed & let monster fall to ground
        anim.SetBool(isKilled_hash, true);
        isDying = true;        
        rb2D.isKinematic = true;
        rb2D.velocity = vectorZero;

        // Avoid monster colliding with other monsters
        transform.gameObject.layer = 16;
        transform.gameObject.transform.parent.gameObject.layer = 16;

        // Increase Scores
        levelManager.IncreaseScore(KillScoreValue, transform.gameObject.transform.position);
        ThrowDown();
        gameSoundManager.Play("enemyKilled");

    }

    // Monster stomped on by player from top
    public virtual void StompedByPlayer(Collider2D col) {

        // Reset monster's ability to attack
        canHarmPlayer = false;

        // Play sound and animation for monster being killed & let monster fall to ground
        anim.SetBool(isStomped_hash, true);

        gameSoundManager.Play("enemyFlattened");
        isDying = true;
        isStomped = true;
        rb2D.isKinematic = true;
        rb2D.velocity = vectorZero;

        // Avoid monster colliding with other monsters       
        transform.gameObject.layer = 16;
        transform.gameObject.transform.parent.gameObject.layer = 16;

        // Player bounces off monster after killing it
        player.playerVelocity.y = PlayerBounceForce;

        // Increase Scores
        levelManager.IncreaseScore(KillScoreValue, transform.gameObject.transform.position); // increase score when player step on monster
    
        // Count down for monster fade away
        WaitSecBeforeFadeLeft = WaitSecBeforeFade;

    }

    // Monster fade away
    public void DetectFadeWait() {

        // Monster fade only after WaitSecBeforeFade and within certain duration
        WaitSecBeforeFadeLeft-=Time.deltaTime;
        if (WaitSecBeforeFadeLeft <= 0) {
            isFading = true;
            // Alpha starts at 1 and Fading lowers it by FadeRate per frame, so the fade depends on
            // frame rate.
            FadeLeft = 1f;
            isStomped = false;
        }
    }
    
    // Monster fading method
    protected void Fading() {

        // Decrease fading parameters
            FadeLeft -= FadeRate;
            color =  spriteRend.material.color;
            color.a = FadeLeft;
            spriteRend.material.color = color;
        
        // Disable gameobject after fading finish
            if (FadeLeft < FadeRate) {
                Disable();
                isFading = false;
            }
        }
        
    // Freeze monster
    public virtual void Freeze() {
        // The frozen check keeps a second call from overwriting the saved velocity with zero.
        if (!frozen) {
            velocityBeforeFreeze = rb2D.velocity;
            rb2D.isKinematic = true;
            rb2D.velocity = vectorZero;
            transform.gameObject.layer = 16;           
            anim.speed = 0f;
            frozen = true;        
        }  
    }

    // Unfreeze monster
    public virtual void Unfreeze() {
        if (appeared && levelManager.gameState == LevelManager.GameStates.InGame) {           
            anim.speed = 1f;
            frozen = false;          
            // Stomped and fading monsters stay kinematic so they do not fall while flattened.
            if (!isStomped && !isFading) {     
                rb2D.isKinematic = false;                   
                rb2D.velocity = velocityBeforeFreeze;         
            }
            if (!isDying) {                       
                transform.gameObject.layer = 12;         
            }
            
        }        
    }

    // Disable method for gameobject & script tu avoid wasting memory
    public void Disable() {
        transform.gameObject.SetActive(false);
        transform.parent.gameObject.SetActive(false);
    }


    // Method for dynamic & obscure monster throwing down when killed
    public void ThrowDown() {
        rb2D.isKinematic = false;
        rb2D.velocity = vectorZero;
        // The body becomes dynamic with reduced gravity and a 9.5 upward launch, so it arcs up and
        // then falls.
        rb2D.gravityScale = 0.85f;
        rb2D.velocity = new Vector2(0, 9.5f);
    }

    
}
