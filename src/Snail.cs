using UnityEngine;

/// <summary>
/// A snail is walking, then shelled after a stomp, then backing out, then walking again; a player
/// touching it while shelled sends it swapping (sliding), where it knocks out monsters.
/// </summary>
public class Snail : Monster
{
    //additional variables and components (on top of Monster variables and components)
    //additional variables
    [Header("Additional States and Parameters for Snails")]
    public bool isPurple;
    public float swapModifier = 0f;
    private float swapSpeed = 0f;
    public bool Leftward;
    public float invincibleDuration = 0f;
    public float invincibleTimeLeft = 0f;

    //additional components
    public Monster monster;

    //snail states
    public enum SnailStates : byte { walking = 1, shelled, swapping, backing, dying};
    /// <summary>
    /// Starts as the enum default until the Activator trigger sets walking; no Update branch acts
    /// on that default value.
    /// </summary>
    public SnailStates snailState;

    //side collision detection
    [Header("Side Collision Detection")]
    public LayerMask layermaskswap;

    //ground check (only for snail)
    [Header("Ground Check (specific for snail)")]
    [SerializeField] private Transform groundCheck = null;
    [SerializeField] private float CollisionRadius = 0f;
    [SerializeField] private LayerMask WhatIsGround;
    [SerializeField] private bool isGrounded = false;
    
    //vars for conditional back to life after being in shell state for a while
    [Header("Back to Life after being in shell state for a while")]
    public float ShellDuration;
    public float ShellTimeLeft;
    public float BackingDuration;
    public float BackingTimeLeft;

    //score value for the different ways a snail will increase the score
    [Header("Score Values")]
    public int ScoreValueStomp;
    public int ScoreValueSwap;
    public int ScoreValueShot;


    /// <summary>
    /// Initialization comes first because anim and the other Monster fields used below are set up
    /// there.
    /// </summary>
    private void Awake()
    {
        Initialization();

        //purple variant
        if (isPurple)
            anim.SetBool("isPurple", true);

        //by default all snail is walkin towards the left
        Leftward = true;
    }

    /// <summary>
    /// The animator bool is set again on every enable, because deactivating an object resets its
    /// Animator parameters.
    /// </summary>
    private void OnEnable()
    {
        //spawns for purple variant
        if (isPurple)
            anim.SetBool("isPurple", true);
    }

    private void Update()
    {
        // Everything here halts outside InGame or while frozen, including the shell and backing
        // timers.
        if (levelManager.gameState == LevelManager.GameStates.InGame && !frozen)
        { 
            //prevent snail from jumping
            if (snailState == SnailStates.walking || snailState == SnailStates.swapping)
            {
                // Only upward speed is cleared, so the snail still falls under gravity but is
                // never thrown upward by collisions.
                if (rb2D.velocity.y > 0)
                {
                    rb2D.velocity = new Vector2(rb2D.velocity.x, 0);
                }
            }

            //timer for hurtbox invincibility
            if (invincibleTimeLeft >= 0f)
                invincibleTimeLeft -= Time.deltaTime;

            // Only walking needs appeared; swapping, shelled and backing states can only be
            // reached after activation.
            if (appeared && snailState == SnailStates.walking)
            {
                //code for snail actions

                //chained checking is just for smoother code, no other reason
                //initial move
                if (Leftward)
                {
                    // Velocity is written only when it differs, so a value that already matches is
                    // left alone.
                    if (rb2D.velocity.x != -MoveSpeed)
                        rb2D.velocity = new Vector2(-MoveSpeed, rb2D.velocity.y);
                }

                if (!Leftward)
                {
                    if (rb2D.velocity.x != MoveSpeed)
                        rb2D.velocity = new Vector2(MoveSpeed, rb2D.velocity.y);
                }


                //check for colliding with walls sides so it can turn
                DetectSideCollide();


                //for smart mode monsters, turns at screen edges
                if (isSmart)
                {
                    // The check uses the parent's position because the parent is what moves and
                    // gets flipped.
                    if (transform.parent.transform.position.x < leftmost.position.x && Leftward)
                    {
                        Leftward = false;
                        // Parent scale x of -1 faces right and 1 faces left; DetectSideCollide and
                        // TurnSwap follow the same convention.
                        transform.parent.localScale = new Vector2(-1, transform.localScale.y);
                    }
                    else if (transform.parent.transform.position.x > rightmost.position.x && !Leftward)
                    {
                        Leftward = true;
                        transform.parent.localScale = new Vector2(1, transform.localScale.y);
                    }
                }
            }
            else if (snailState == SnailStates.swapping)
            {
                // Recomputed every frame so a change to swapModifier takes effect mid-slide; for
                // example MoveSpeed 2 and swapModifier 3 slide at 6.
                swapSpeed = MoveSpeed * swapModifier;

                if (Leftward)
                {
                    if (rb2D.velocity.x != -swapSpeed)
                        rb2D.velocity = new Vector2(-swapSpeed, rb2D.velocity.y);
                }

                if (!Leftward)
                {
                    if (rb2D.velocity.x != swapSpeed)
                        rb2D.velocity = new Vector2(swapSpeed, rb2D.velocity.y);
                }

                //check for colliding with walls sides so it can turn
                DetectSideCollide();
            }
            else if (snailState == SnailStates.shelled)
            {
                //bounce in X is sudden change, so needs to step to zero
                if (rb2D.velocity.x != 0)
                    rb2D.velocity = new Vector2(0, rb2D.velocity.y);

                // The shell lasts ShellDuration seconds of unfrozen play, then backing lasts
                // BackingDuration before walking resumes.
                ShellTimeLeft -= Time.deltaTime;

                if (ShellTimeLeft <= 0)
                {
                    // Backing still allows a stomp to kill, and lets the snail hurt nothing
                    // through the shelled branch.
                    snailState = SnailStates.backing;
                    anim.SetBool("isBacking", true);
                    BackingTimeLeft = BackingDuration;
                }
            }
            else if (snailState == SnailStates.backing)
            {
                //bounce in Y is action by a jump, so no need to step to zero

                //bounce in X is sudden change, so needs to step to zero
                if (rb2D.velocity.x != 0)
                    rb2D.velocity = new Vector2(0, rb2D.velocity.y);

                BackingTimeLeft -= Time.deltaTime;

                if (BackingTimeLeft <= 0)
                {
                    // Walking resumes in the last facing direction with vertical speed cleared.
                    snailState = SnailStates.walking;
                    anim.SetBool("isBacking", false);
                    anim.SetBool("isShelled", false);
                    if (Leftward)
                        rb2D.velocity = new Vector2(-MoveSpeed, 0);
                    else
                        rb2D.velocity = new Vector2(MoveSpeed, 0);
                }
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        //IMPORTANT ::::: monster attack code should be kept at the same location so collision vs trigger detection can work

        if (col.gameObject.CompareTag("MonsterBallKnock") ||
            col.gameObject.CompareTag("MonsterKnockOnly"))
        {
            // Only a sliding shell knocks out other monsters; walking snails pass them by.
            if (snailState == SnailStates.swapping)
            {
                // GetComponentInChildren also finds a Monster on the hit object itself.
                monster = col.gameObject.GetComponentInChildren<Monster>();
                monster.GotHit();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        //for enemies that are on platforms and waits till activated
        if (col.gameObject.CompareTag("Activator"))
        {
            // appeared guards against a second Activator pass reviving a snail that is already
            // shelled or sliding.
            if (!appeared)
            {
                appeared = true;
                Unfreeze();
                //upon spawn snail walks
                snailState = SnailStates.walking;
            }
        }
        else if(col.gameObject.CompareTag("Left_Shredder"))
        {
            // Disabling the parent removes the whole snail, not just this child.
            transform.parent.gameObject.SetActive(false);
        }
        else if (col.gameObject.CompareTag("Sweeping_Shredder"))
        {
            // A sliding shell that leaves the sweep area is removed; snails in other states
            // survive it.
            if (snailState == SnailStates.swapping)
                transform.parent.gameObject.SetActive(false);
        }

        //when touched by player character
        if (col.gameObject.CompareTag("Player"))
        {
            //code after player collides with the monster
            //when hit a backing snail it dies; a shelled one is kicked once its hurtbox invincibility is over
            if (snailState == SnailStates.backing)
            {
                anim.SetBool("isBacking", false);
                GotHit();

                // Above stompLevel means the player came from the top, so the player bounces.
                if (col.transform.position.y - stompLevel.position.y > 0)
                {
                    player.playerVelocity.y = PlayerBounceForce;
                }

            }
            else if (snailState == SnailStates.shelled && invincibleTimeLeft <= 0)
            {
                TurnSwap(col);
            }
           
            // Because GotHit just above sets dying, and TurnSwap refreshes invincibleTimeLeft,
            // this block cannot run on the same touch.
            if (snailState == SnailStates.walking || snailState == SnailStates.swapping)
            {
                if (invincibleTimeLeft <= 0)
                {
                    //only player can bounce on it's head
                    if (col.transform.position.y - stompLevel.position.y > 0)
                    {
                        // A falling player can stomp even while hurt-invincible.
                        if (player.HurtInvincibleTimeLeft <= 0 || player.playerVelocity.y < 0)
                            PlayerStompsWalkorswap(col);
                    }
                    else // player hit on sides
                    {
                        // A side hit from an invincible player kills the snail; otherwise it only
                        // hurts the player if canHarmPlayer.
                        if (player.HurtInvincibleTimeLeft <= 0)
                        {
                            if (player.isInvincible)
                            {
                                GotHit();
                            }
                            else if (canHarmPlayer)
                            {
                                player.GotHit();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Kicks a shelled snail into a slide away from the player's side.
    /// </summary>
    private void TurnSwap(Collider2D col)
    {
        levelManager.IncreaseScore(ScoreValueSwap, gameObject.transform.position);

        snailState = SnailStates.swapping;
        // A touch from the left or centre sends the shell right, and a touch from the right sends
        // it left.
        if (col.transform.position.x <= transform.position.x)
        {
            swapSpeed = MoveSpeed * swapModifier;
            Leftward = false;
            rb2D.velocity = new Vector2(swapSpeed, 0f);
            transform.parent.localScale = new Vector2(-1, transform.localScale.y);
        }
        else
        {
            swapSpeed = MoveSpeed * swapModifier;
            Leftward = true;
            rb2D.velocity = new Vector2(-swapSpeed, 0f);
            transform.parent.localScale = new Vector2(1, transform.localScale.y);
        }

        snailState = SnailStates.swapping;
        //refreshes hurtbox duration
        invincibleTimeLeft = invincibleDuration;

        if (col.transform.position.y - stompLevel.position.y > 0)
        {
            player.playerVelocity.y = PlayerBounceForce;
        }

        // Zeroed so later swaps of this same snail score nothing.
        ScoreValueSwap = 0;
    }

    /// <summary>
    /// The very large mass keeps the shelled snail from being shoved by other bodies.
    /// </summary>
    private void PlayerStompsWalkorswap(Collider2D col)
    {
        rb2D.mass = 9999f;
        rb2D.velocity = new Vector2(0f, 0f);
        
        anim.SetBool("isShelled", true);
        snailState = SnailStates.shelled;
        gameSoundManager.Play("enemyKilled");

        levelManager.IncreaseScore(ScoreValueStomp, gameObject.transform.position);


        //refreshes shell duration
        ShellTimeLeft = ShellDuration;

        //refreshes hurtbox duration
        player.playerVelocity.y = PlayerBounceForce;
        // Gives the player a window to leave the shell before a touch counts as a kick.
        invincibleTimeLeft = invincibleDuration;

        // Zeroed so stomping the same snail again scores nothing.
        ScoreValueStomp = 0;
    }

    private void OnDrawGizmos()
    {
    }

    /// <summary>
    /// The snail's own box collider is switched off during the linecast so the cast cannot hit it,
    /// then switched back on.
    /// </summary>
    public override void DetectSideCollide()
    {
        boxCol.enabled = false;


        //for snails
        if (snailState == SnailStates.swapping)
        {
            // While sliding it uses layermaskswap, so it turns only at what that mask holds and
            // passes through others.
            isColliding = Physics2D.Linecast(castStartPoint.position, castEndPoint.position, layermaskswap);

        }
        else if (snailState == SnailStates.walking || snailState == SnailStates.swapping)
        { isColliding = Physics2D.Linecast(castStartPoint.position, castEndPoint.position, layermask); }


        //reverse the walk direction to mark when it collides
        if (isColliding)
        {
            //just flipping direction (play all the time for when it turns back to walking)
            if (Leftward)
            {
                Leftward = false;
                transform.parent.localScale = new Vector2(-1, transform.localScale.y);

            }
            else
            {
                Leftward = true;
                transform.parent.localScale = new Vector2(1, transform.localScale.y);
            }
        }


        boxCol.enabled = true;
    }

    public override void GotHit()
    {
        // Every state except dying is listed, so a snail already dying cannot be scored or killed
        // twice.
        if (snailState == SnailStates.walking ||
            snailState == SnailStates.backing ||
            snailState == SnailStates.shelled ||
            snailState == SnailStates.swapping)
        {
            canHarmPlayer = false;

            levelManager.IncreaseScore(ScoreValueShot, gameObject.transform.position);

            // Kinematic with zero velocity stops physics from acting, so ThrowDown controls the
            // fall.
            rb2D.isKinematic = true;
            rb2D.velocity = new Vector2(0f, 0f);
            // Layer 16 is set on both this object and its parent so neither keeps its old
            // collisions.
            gameObject.layer = 16;
            gameObject.transform.parent.gameObject.layer = 16;

            anim.SetBool("isDying", true);
            gameSoundManager.Play("enemyKilled");
            snailState = SnailStates.dying;

            isDying = true;

            ThrowDown();
        }
    }
}
