using UnityEngine;

/// <summary>
/// Boss reuses Monster's state and stomp fields but replaces Initialization, Update,
/// OnTriggerEnter2D and GotHit; BossNumber 1, 2 or 3 selects the bug, bear or stone settings.
/// </summary>
public class Boss : Monster {
    
    [Header("Boss Specific Parameters")]
    public int BossNumber;

    public GameObject HPPanel;
    public Animator HPPanelAnim;
    public GameObject HPBar;
    public RectTransform rt;

    public float maxHP;
    public float currentHP;
    public float maxHPBarWidth;
    public float currentHPBarWidth;

    public float bugMoveSpeed;
    public float bearMoveSpeed;
    public float stoneMoveSpeed;

    public float HarmlessDuration;
    public float HarmlessTimeLeft;

    public BoxCollider2D parentBoxCol;
    public float bossHalfSize;

    public float bugBossHalfSize;
    public float bearBossHalfSize;
    public float stoneBossHalfSize;

    public float bugColOffsetX;
    public float bugColOffsetY;
    public float bugColSizeX;
    public float bugColSizeY;

    public float bearColOffsetX;
    public float bearColOffsetY;
    public float bearColSizeX;
    public float bearColSizeY;

    public float stoneColOffsetX;
    public float stoneColOffsetY;
    public float stoneColSizeX;
    public float stoneColSizeY;

    public bool isJumper;  
    public float jumpForce;
    public float jumpGap;
    public float jumpGapLeft;

    [SerializeField]
    private Transform groundCheck;
    [SerializeField]
    private float CollisionRadius;
    [SerializeField]
    private LayerMask WhatIsGround;

    // Start is called before the first frame update
    public override void Initialization()
    {
        //Assign pre-defined components to the various pre-established variables for easy retrieval in later usage
        rb2D = GetComponentInParent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        spriteRend = GetComponent<SpriteRenderer>();
        boxCol = GetComponent<BoxCollider2D>();
        // The parent's collider is resized along with this one, so each boss shape applies to both
        // the physics body and the trigger.
        parentBoxCol = transform.parent.GetComponent<BoxCollider2D>();
        trans = GetComponent<Transform>();
        vectorZero = Vector2.zero;
        levelManager = FindObjectOfType<LevelManager>();
        gameSoundManager = FindObjectOfType<GameSoundManager>();
        gameManager = FindObjectOfType<GameManager>();
        player = FindObjectOfType<PlayerController>();
        playerRb2D = player.GetComponent<Rigidbody2D>();   
        // The HP panel and bar are found by tag, so the scene must hold exactly the tagged objects
        // or the lookups below fail.
        HPPanel = GameObject.FindGameObjectWithTag("BossHPPanel");
        HPPanelAnim = HPPanel.GetComponent<Animator>();
        HPBar = GameObject.FindGameObjectWithTag("BossHPBar");
        // The panel stays hidden until the HPPanelActive animation event shows it.
        HPPanel.SetActive(false);
        rt = HPBar.GetComponent<RectTransform>();      

        // State variable initialization
        isDying = false;
        canHarmPlayer = true;

        // Special initialization for bosses (specific settings on the behaviour of bosses)

        //Account for the different bosses
        switch (BossNumber) {
            //Set bug boss attributes
            case 1:
                // Both colliders take the same offset and size so the solid body and the hit
                // trigger line up.
                parentBoxCol.offset = new Vector2 (bugColOffsetX, bugColOffsetY);
                parentBoxCol.size = new Vector2 (bugColSizeX, bugColSizeY);
                boxCol.offset = new Vector2 (bugColOffsetX, bugColOffsetY);
                boxCol.size = new Vector2 (bugColSizeX, bugColSizeY);
                bossHalfSize = bugBossHalfSize;
                MoveSpeed = bugMoveSpeed;
                // maxHP is fixed in code per boss, so any maxHP set in the Inspector is
                // overwritten here.
                maxHP = 8f;
                stompLevel = trans.Find("BugStompLevel").transform;
            break;

            //Set bear boss attributes
            case 2:
                parentBoxCol.offset = new Vector2 (bearColOffsetX, bearColOffsetY);
                parentBoxCol.size = new Vector2 (bearColSizeX, bearColSizeY);
                boxCol.offset = new Vector2 (bearColOffsetX, bearColOffsetY);
                boxCol.size = new Vector2 (bearColSizeX, bearColSizeY);
                bossHalfSize = bearBossHalfSize;
                MoveSpeed = bearMoveSpeed;
                maxHP = 10f;
                stompLevel = trans.Find("BearStompLevel").transform;
            break;

            //Set stone boss attributes
            case 3:
                parentBoxCol.offset = new Vector2 (stoneColOffsetX, stoneColOffsetY);
                parentBoxCol.size = new Vector2 (stoneColSizeX, stoneColSizeY);
                boxCol.offset = new Vector2 (stoneColOffsetX, stoneColOffsetY);
                boxCol.size = new Vector2 (stoneColSizeX, stoneColSizeY);
                bossHalfSize = stoneBossHalfSize;
                maxHP = 15f;
                MoveSpeed = stoneMoveSpeed;
                // The stone boss looks up the "BearStompLevel" child, so its prefab must contain a
                // child with that name.
                stompLevel = trans.Find("BearStompLevel").transform;
            break;
        }

        // Boss initial x velocity
        rb2D.velocity = new Vector2(MoveSpeed, 0);

        // Freeze boss until activator + prepare boss health component
        Freeze();
        // currentHP must be set after the switch has chosen maxHP, so the bar starts full.
        currentHP = maxHP;
        DisplayHealth();
        // The whole boss object starts inactive and has to be activated elsewhere before it can
        // move or take triggers.
        transform.parent.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {  
        // If boss has appeared already, game is at InGame state, boss not dying and not frozen
        if (levelManager.gameState == LevelManager.GameStates.InGame && appeared && !isDying && !frozen) {
            
            // Countdown for harmless mode after being attacked
            if (HarmlessTimeLeft > 0) {
                // While this is above zero, OnTriggerEnter2D ignores the player, which stops one
                // stomp from landing several hits in a row.
                HarmlessTimeLeft -= Time.deltaTime;                
            }
                
            // Set boss to move left after activator, once per setting
            if (rb2D.velocity.x != MoveSpeed) {
                // Only x is forced each frame; y stays with physics so gravity still applies.
                rb2D.velocity = new Vector2(MoveSpeed, rb2D.velocity.y);
            }

            // Make the boss intelligent (i.e. will change direction when near cliff) but will not affect Q boss
            if (isSmart) {
            // Turns backward when trying to move out of leftmost position
                if (transform.parent.transform.position.x < leftmost.position.x && MoveSpeed < 0) {   
                    MoveSpeed *= -1;
                    trans.parent.localScale = new Vector2(trans.parent.localScale.x * -1, trans.parent.localScale.y);
                    // Returning after a turn stops the right-edge check from flipping the boss
                    // back in the same frame.
                    return;
                }
            }

            // Make the boss intelligent (i.e. will change direction when near cliff) but will not affect Q boss
            if (isSmart) {
            // Turns backward when trying to move out of rightmost position
                if (transform.parent.transform.position.x > rightmost.position.x && MoveSpeed > 0) {                              
                    MoveSpeed *= -1;
                    trans.parent.localScale = new Vector2(trans.parent.localScale.x * -1, trans.parent.localScale.y);
                }                         
            }
        }
    }

    
    // Method to identify when player has hit boss (also with layer)
    private void OnTriggerEnter2D (Collider2D col) {
        // When activator crosses, boss move (ONCE!!)
        if (col.gameObject.CompareTag("Activator")) {
            if (appeared == false) {
                appeared = true;
                Unfreeze();
                //Account for different bosses
                switch (BossNumber) {
                    //Bug boss
                    case 1:
                        anim.Play("boss_bug_walking");
                    break;

                    //Bear Boss
                    case 2:
                        anim.Play("boss_bear_walking");
                    break;

                    //Stone Boss
                    case 3:
                        anim.Play("boss_stone_walking");
                    break;
                }
            }
        }

    // When player crosses (the boss need not be appeared already)
        else if (col.gameObject.CompareTag("Player") && HarmlessTimeLeft <= 0) {
            
            // If boss is stompable and player is on the top of boss (hit head first)
            if (stompable && col.transform.position.y > stompLevel.position.y) {
                // If player is not invincible or player is falling onto the boss, the boss gets hit
                if (player.HurtInvincibleTimeLeft <= 0 || player.playerVelocity.y < 0) {
                    // The bounce is set before GotHit so the player leaves the head even on the
                    // final hit, when the colliders are turned off.
                    player.playerVelocity.y = PlayerBounceForce;
                    GotHit();
                }                       
            }
            
            // if player is invincible & player did not head attack from top
            else if (player.isInvincible) {
                // An invincible player touching the side does no harm, and the boss takes no
                // damage either, unlike regular monsters.
                return;
            }
            
            // If player is non invincible, not injured & boss can harm player, player gets injured
            else  if (player.HurtInvincibleTimeLeft <= 0 && canHarmPlayer == true) {
                player.GotHit();
            }     
        }
    }

    // Overriden method when boss is hit
    public override void GotHit() {
        // Determine how many hit points are left
        if (currentHP > 1) {
            // Above 1 HP the boss only loses a point; at 1 HP or less the next hit is fatal, so an
            // 8 HP boss dies on the eighth hit.
            gameSoundManager.Play("enemyKilled");
            currentHP--;
            DisplayHealth();
            // The harmless timer starts here and is counted down in Update.
            HarmlessTimeLeft = HarmlessDuration;
            //Turns red & harmless for "HarmlessDuration" sec
            anim.SetBool("isHurt", true);
        }

        // If boss has no more HP left & when he is already appeared
        else {
            // The winning sound plays 0.3 s late so it follows the hit sound.
            Invoke("PlayWinningSound", 0.3f);
            currentHP--;
            DisplayHealth();
            canHarmPlayer = false;
            isDying = true;
            anim.SetBool("isDying", true);
            // Both colliders are turned off so the dying boss no longer reacts to the player.
            rb2D.isKinematic = true;
            rb2D.velocity = vectorZero;
            boxCol.enabled = false;
            parentBoxCol.enabled = false;          
            HPPanelAnim.SetBool("isFadeIn", false);
            // The panel fades out and the level manager is told the boss is dead.
            levelManager.BossDead();          
        }
    }

    // Play Winning Sound
    private void PlayWinningSound() {
            gameSoundManager.Play("flagPulled");        
    }

    // Display the Health of the Boss
    private void DisplayHealth() {
        // Bar width scales with remaining HP, e.g. maxHPBarWidth 400 at 6/8 HP gives 300; at 0 HP
        // it is 0.
        rt.sizeDelta = new Vector2((maxHPBarWidth * (currentHP/maxHP)), rt.sizeDelta.y);
    }

    // Normalize boss not red (Animation Event)
    private void NotRed() {
        anim.SetBool("isHurt", false);
        // Turning the collider off and on again lets a player still overlapping the boss trigger a
        // new OnTriggerEnter2D.
        boxCol.enabled = false;
        boxCol.enabled = true;
    }


    // When monster dying completed (Animation Event)
    public void DyingCompleted() {
    }

    // HP Panel appears (Called in Animation Event)
    public void HPPanelActive() {
        HPPanel.SetActive(true);
    }

}
