/*
 * Drives a 2D platformer player frame by frame. While the level is in game and no transition
 * freeze is on, Update applies gravity, turns the held direction flags into horizontal velocity
 * and ticks the timers. Move then casts rays from the shrunken collider box to clip that frame's
 * displacement against the collision layers, and LateUpdate keeps the player inside the camera's
 * horizontal view and scrolls the camera. The public button methods only set flags or velocity
 * that the next Update uses. Being hit, upgrading and dying change playerState and freeze level
 * objects, and timers counted down in Update later end those phases.
 */
using System;
using System.Collections.Generic;
using StatePattern;
using TMPro;
using UnityEngine;



#pragma warning disable IDE1006 // Naming Styles
#pragma warning disable IDE0090 // Use 'new(...)'
#pragma warning disable IDE0066 // Convert switch statement to expression
#pragma warning disable IDE1006
#pragma warning disable IDE0044 // Add readonly modifier


public class PlayerController : MonoBehaviour
{
    [Header("Components")]
    public Animator anim;
    public BoxCollider2D boxCol;
    public BoxCollider2D boxColStompBox;
    public Transform myTransform;


    [Header("Objects")]
    public GameManager gameManager;
    public LevelManager levelManager;
    public GameSoundManager gameSoundManager;
    public GameObject stompBox;
    public Camera mainCam;


    [Header("Player States")]
    public bool isDying;
    public bool isTransitionFrozen;
    public bool isPauseFrozen;
    public bool isWonFrozen;
    public bool isInvincible;
    public bool isInvincibleEnding;
    /// <summary>
    /// SetInvincible sets the time left to InvincibleDuration, and DetectInvincibility counts it
    /// down each frame while it is positive.
    /// </summary>
    public float InvincibleDuration;
    public float InvincibleTimeLeft;
    /// <summary>
    /// Awake sets this to 0.12 seconds. Until it runs out, VerticalCollisions keeps the jumping
    /// animation off on land.
    /// </summary>
    public float initialNoJumpTime;

    public float HurtInvincibleDuration;
    public float HurtInvincibleTimeLeft;

    /// <summary>
    /// Update only counts this down while it is positive, so it comes to rest at zero or just
    /// below.
    /// </summary>
    public float CannotKnockBlockDuration;
    public float CannotKnockBlockTimeLeft;

    public PlayerStates playerState;
    public float TransitDuration;
    public float TransitTimeLeft;



    [Header("Movement - ground/water")]
    public float gravity;
    /// <summary>
    /// Measured in world units per second. Move multiplies it by Time.deltaTime to get that frame's
    /// displacement.
    /// </summary>
    public Vector2 playerVelocity;
    public Vector2 newVelocity;
    public Vector3 deltaPosition;
    public Vector2 newPlayerPos;

    public bool anyHit;
    public bool isMoveLeft;
    public bool isMoveRight;
    /// <summary>
    /// Remembers the last pressed direction, so that with no button held SetPlayerMovement knows
    /// which way to brake.
    /// </summary>
    public bool lastMoveLeft;

    public float maxMoveSpeed;
    /// <summary>
    /// Pressing a direction snaps horizontal speed up to at least this magnitude, so movement
    /// starts without a slow build-up from zero.
    /// </summary>
    public float initialMoveSpeed;
    public float accRate;

    /// <summary>
    /// Used as a lower bound on vertical velocity, so it works only as a negative number. For
    /// example, -10 turns a -12 fall into -10.
    /// </summary>
    public float maxFallSpeed;
    public float jumpSpeed;


    public bool JumpButtonPressed;
    /// <summary>
    /// JumpButtonUp multiplies upward velocity by this. For example, 8 with a modifier of 0.5
    /// leaves 4, which cuts the jump short.
    /// </summary>
    public float earlyJumpEndModifier;


    [Header("Movement - collision")]
    private const float skinWidth = 0.01f;
    public float directionX;
    public float directionY;
    /// <summary>
    /// CalculateRaySpacing raises both ray counts to at least 2, because spacing divides by count
    /// minus one.
    /// </summary>
    public int horizontalRayCount = 4;
    public int verticalRayCount = 3;
    public float rayLength;
    public Bounds bounds;

    public Vector2 raycastOrigin;
    public Vector2 rayOrigin;
    public RaycastHit2D hit;

    /// <summary>
    /// Height and width of the shrunken box divided by ray count minus one. For example, a height
    /// of 0.98 with 4 rays gives a spacing of about 0.327, with rays 0, 0.327, 0.653 and 0.98 above
    /// the bottom edge.
    /// </summary>
    private float horizontalRaySpacing;
    private float verticalRaySpacing;
    private RaycastOrigin raycastOrigins;

    /// <summary>
    /// Horizontal rays always use collisionMask. Vertical rays use it only while
    /// HurtInvincibleTimeLeft is positive and use bottomCollisionMask otherwise.
    /// </summary>
    public LayerMask collisionMask;
    public LayerMask bottomCollisionMask;



    [Header("Movement - in water")]
    public bool isInWater;

    /// <summary>
    /// Scales jumpSpeed for one swim stroke in water.
    /// </summary>
    public float SwimJumpModifier;
    public float WaterGravityModifier;
    public float maxSwimSpeedWater;
    /// <summary>
    /// Scales maxSwimSpeedWater while grounded in water. For example, 4 × 0.5 caps walking on the
    /// floor at 2.
    /// </summary>
    public float WaterWalkSpeedModifier;
    public float maxFallSpeedWater;


    // For raycasting to see if player is in contact with the ground
    [Header("Physical Grounded?")]
    [SerializeField]
    private Transform groundCheck;
    [SerializeField]
    private float CollisionRadius;
    [SerializeField]
    private LayerMask WhatIsGround;
    [SerializeField]
    private bool isGrounded;


    // Helper transforms for handling camera
    [Header("Camera")]
    private Vector3 leftViewportVector3;
    private Vector3 rightViewportVector3;
    /// <summary>
    /// Viewport points (0,0) and (1,0). Update turns them into world positions of the camera's left
    /// and right edges.
    /// </summary>
    private Vector3 leftVector3 = Vector3.zero;
    private Vector3 rightVector3 = new Vector3(1f, 0, 0);
    private Vector3 newCamPos;
    /// <summary>
    /// Viewport x of 0.42: MoveCamera scrolls once the player passes 42% of the screen width.
    /// </summary>
    private Vector2 moveCameraPosition = new Vector2(0.42f, 0);
    private Vector2 viewportmid;


    public GameObject projectile;
    /// <summary>
    /// Pool filled in Awake with projectileCount inactive copies of projectile. FireProjectile
    /// reuses the first inactive one instead of instantiating.
    /// </summary>
    public List<GameObject> projectiles;
    [Header("Projectile Shooting")]
    public int projectileCount = 10;
    public GameObject fireballPrefab;
    public Transform projectileSpawnPos;
    public float ShootGapDuration;
    public float ShootGapTimeLeft;



    [Header("Death")]
    public float DieFreezeDuration;
    public float DieFreezeTimeLeft;
    public float DieJumpVelocity;
    public float DieGravity;
    public bool isDieFalling;


    /// <summary>
    /// Set to 1 second when a jump or swim stroke starts, and counted down in every game state.
    /// </summary>
    public float jumpActivatedLeft;

    [Header("Caching")]
    public int isInWater_hash = Animator.StringToHash("isInWater");
    public int isJumping_hash = Animator.StringToHash("isJumping");
    public int isWalking_hash = Animator.StringToHash("isWalking");
    public int isBlinking_hash = Animator.StringToHash("isBlinking");
    public int isDying_hash = Animator.StringToHash("isDying");
    public int isTransitingSuper_hash = Animator.StringToHash("isTransitingSuper");
    public int isTransitingNormal_hash = Animator.StringToHash("isTransitingNormal");
    public int isInvincible_hash = Animator.StringToHash("isInvincible");
    public int isInvincibleEnding_hash = Animator.StringToHash("isInvincibleEnding");

    public bool isTest;



    /// <summary>
    /// The sign of localScale.x mirrors the sprite. FireProjectile also reads localScale.x == 1 to
    /// tell that the player faces right.
    /// </summary>
    public Vector3 moveRightVector = new Vector3(1f, 1f, 1f);
    public Vector3 moveLeftVector = new Vector3(-1f, 1f, 1f);

    /// <summary>
    /// Normal2Super and Super2Normal are timed transition states. DetectTransition settles them
    /// into Super or Normal when TransitTimeLeft runs out, and GotHit ignores hits during them.
    /// </summary>
    public enum PlayerStates
    {
        /// <summary>
        /// Starts at 1; Awake sets Normal or Super, so the default zero value is never kept.
        /// </summary>
        Normal = 1,
        Normal2Super,
        Super,
        Super2Normal,
    }

    // RaycastOrigin from the book.
    private struct RaycastOrigin
    {
        /// <summary>
        /// Corners of the collider bounds after shrinking by skinWidth. UpdateRaycastOrigins
        /// refreshes them before every Move.
        /// </summary>
        public Vector2 topLeft, topRight;
        public Vector2 bottomLeft, bottomRight;
    }


    /// <summary>
    /// Must run before any Update or button call, because it finds the managers, fills the
    /// projectile pool, picks the starting state and computes the ray spacing.
    /// </summary>
    private void Awake()
    {
        // Forced false here, so keyboard polling through DetectKeyPress runs only if something
        // sets isTest later.
        isTest = false;

        initialNoJumpTime = 0.12f;
        anim = GetComponent<Animator>();
        boxCol = GetComponent<BoxCollider2D>();
        myTransform = GetComponent<Transform>();
        // Transform.Find returns null when the child named StompBox is missing, so reading
        // .gameObject would then throw.
        stompBox = gameObject.transform.Find("StompBox").gameObject;
        boxColStompBox = stompBox.GetComponent<BoxCollider2D>();


        levelManager = FindObjectOfType<LevelManager>();
        // GameObject.Find looks these up by exact object name, so objects with those names must
        // exist in the scene.
        gameSoundManager = GameObject.Find("GameSoundManager").GetComponent<GameSoundManager>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        mainCam = Camera.main;


        // Initialising player projectiles for shooting
        projectiles = new List<GameObject>();
        for (int i = 0; i < projectileCount; i++)
        {
            GameObject obj = Instantiate(projectile);
            obj.SetActive(false);
            projectiles.Add(obj);
        }



        // The starting form follows the GameManager's superPlayer flag.
        if (gameManager.superPlayer)
        {
            playerState = PlayerStates.Super;
        }
        else
        {
            playerState = PlayerStates.Normal;
        }

        // Must come after playerState is set, because it picks the super or normal resting
        // animation from it.
        SetPlayerSkin();

        // Spacing is computed only here, from the collider's size at Awake.
        CalculateRaySpacing();
        isInWater = levelManager.isWater;
        anim.SetBool(isInWater_hash, isInWater);

        // In water the player starts in the airborne animation. On land anyHit starts true and the
        // jumping animation starts off.
        if (isInWater)
        {
            anim.SetBool(isJumping_hash, true);
        }
        else
        {
            anyHit = true;
            anim.SetBool(isJumping_hash, false);
        }
    }

    /// <summary>
    /// Plays the resting clip for skinSelected 0 to 5 in the current form. Any other value matches
    /// no case and leaves the current animation playing.
    /// </summary>
    private void SetPlayerSkin()
    {
        if (playerState == PlayerStates.Super)
        {
            switch (gameManager.skinSelected)
            {
                case 0:
                    anim.Play("player_defaultskin_super_resting");
                    break;
                case 1:
                    anim.Play("player_sleeper_super_resting");
                    break;
                case 2:
                    anim.Play("player_pirate_super_resting");
                    break;
                case 3:
                    anim.Play("player_bear_super_resting");
                    break;
                case 4:
                    anim.Play("player_gentleman_super_resting");
                    break;
                case 5:
                    anim.Play("player_ninja_super_resting");
                    break;
            }
        }
        else
        {
            switch (gameManager.skinSelected)
            {
                case 0:
                    anim.Play("player_defaultskin_normal_resting");
                    break;
                case 1:
                    anim.Play("player_sleeper_normal_resting");
                    break;
                case 2:
                    anim.Play("player_pirate_normal_resting");
                    break;
                case 3:
                    anim.Play("player_bear_normal_resting");
                    break;
                case 4:
                    anim.Play("player_gentleman_normal_resting");
                    break;
                case 5:
                    anim.Play("player_ninja_normal_resting");
                    break;
            }
        }
    }


    /// <summary>
    /// Runs after Update's Move, so it clamps the frame's final position, using the camera edges
    /// Update computed. With the left edge at x = 10, the player is held at x ≥ 10.52. Horizontal
    /// velocity is zeroed so the next frame does not push against the edge again.
    /// </summary>
    private void LateUpdate()
    {
        // To make sure the player doesn't go beyond the screen horizontally in a hacky way.
        if (myTransform.position.x < leftViewportVector3.x + 0.52f)
        {
            playerVelocity.x = 0;
            myTransform.position = new Vector2(leftViewportVector3.x + 0.52f, myTransform.position.y);
        }
        else if (myTransform.position.x > rightViewportVector3.x - 0.52f)
        {
            playerVelocity.x = 0;
            myTransform.position = new Vector2(rightViewportVector3.x - 0.52f, myTransform.position.y);
        }

        // Scrolling happens after the clamp, so the camera follows the already-clamped position.
        if (levelManager.cameraMovable)
        {
            MoveCamera();
        }
    }
    


    /// <summary>
    /// Branches on the level's game state. Only the in-game branch moves the player with
    /// collisions. Winning only ticks the invincibility timers, and Dying runs a collision-free
    /// fall.
    /// </summary>
    private void Update()
    {
        if (levelManager.gameState == LevelManager.GameStates.InGame)
        {
            // While frozen, movement and timers stop. DetectTransition still runs, because it is
            // what ends the freeze.
            if (!isTransitionFrozen)
            {
                if (initialNoJumpTime > 0)
                {
                    initialNoJumpTime -= Time.deltaTime;
                }

                // Overlap test at the groundCheck point, separate from the raycast result. It
                // decides land jumps and the water walk speed.
                isGrounded = Physics2D.OverlapCircle(groundCheck.position, CollisionRadius, WhatIsGround);
                
                if (isTest)
                {
                    DetectKeyPress();
                }

                // Gravity comes first, then horizontal input, so Move applies both changes to this
                // frame's displacement.
                SetVerticalVelocity();
                SetPlayerMovement();

                DetectInvincibility();
                DetectHurtInvincibility();

                if (CannotKnockBlockTimeLeft > 0)
                {
                    CannotKnockBlockTimeLeft -= Time.deltaTime;
                }

                if (ShootGapTimeLeft > 0)
                {
                    ShootGapTimeLeft -= Time.deltaTime;
                }

                Move();
            }
            DetectTransition();
        }
        else if (levelManager.gameState == LevelManager.GameStates.Winning)
        {
            // When the level is winning, only the invincibility timers keep running, so their
            // animations can still end.
            DetectInvincibility();
            DetectHurtInvincibility();
        }
        else if (levelManager.gameState == LevelManager.GameStates.Dying)
        {
            // Falling starts on the frame after the freeze timer expires, because this check comes
            // before that timer update. Move is not called, so the body falls through everything.
            // For example, a jump velocity of 10 with DieGravity -30 rises for about a third of a
            // second, then drops.
            if (isDieFalling)
            {
                newVelocity = playerVelocity;
                newVelocity.y += DieGravity * Time.deltaTime;
                playerVelocity = newVelocity;
                deltaPosition = playerVelocity * Time.deltaTime;
                myTransform.position += deltaPosition;
            }

            // When the freeze runs out, the player gets an upward kick that DieGravity then pulls
            // back down.
            if (DieFreezeTimeLeft > 0)
            {
                DieFreezeTimeLeft -= Time.deltaTime;
                if (DieFreezeTimeLeft <= 0 && isDying)
                {
                    playerVelocity = new Vector2(0, DieJumpVelocity);
                    isDieFalling = true;
                }
            }
        }



        

        // Counted down outside the state checks, so it drains whether the player is in game,
        // winning or dying.
        if (jumpActivatedLeft > 0)
        {
            jumpActivatedLeft -= Time.deltaTime;
        }


        // Refreshed at the end of Update, before LateUpdate scrolls, for the edge clamp and the
        // left-move edge check.
        leftViewportVector3 = mainCam.ViewportToWorldPoint(leftVector3);
        rightViewportVector3 = mainCam.ViewportToWorldPoint(rightVector3);
    }

    /// <summary>
    /// Main movement logic
    /// </summary>
    private void Move()
    {
        // Origins are refreshed first, because the previous Move shifted the transform. Horizontal
        // clipping runs before vertical, because vertical rays are offset by the already-clipped x
        // displacement. An axis with zero displacement is skipped.
        UpdateRaycastOrigins();

        deltaPosition = playerVelocity * Time.deltaTime;

        if (deltaPosition.x != 0)
        {
            HorizontalCollisions();
        }

        if (deltaPosition.y != 0)
        {
            VerticalCollisions();
        }

        // Moving the player
        myTransform.position += deltaPosition;
    }

    /// <summary>
    /// Method found in book. Update bounds and raycast origins.
    /// </summary>
    private void UpdateRaycastOrigins()
    {
        // Bounds.Expand grows the size by the amount given, so -2 × skinWidth pulls each side in
        // by skinWidth (0.01).
        bounds = boxCol.bounds;
        bounds.Expand(skinWidth * -2);

        // One scratch vector is reused. y is reassigned before x for the top corners, and the
        // order of these assignments decides which corner each field gets.
        raycastOrigin.x = bounds.min.x;
        raycastOrigin.y = bounds.min.y;
        raycastOrigins.bottomLeft = raycastOrigin;

        raycastOrigin.x = bounds.max.x;
        raycastOrigins.bottomRight = raycastOrigin;

        raycastOrigin.y = bounds.max.y;
        raycastOrigin.x = bounds.min.x;
        raycastOrigins.topLeft = raycastOrigin;

        raycastOrigin.x = bounds.max.x;
        raycastOrigins.topRight = raycastOrigin;
    }

    /// <summary>
    /// Method found in book. Calculate ray spacing and number of rays
    /// </summary>
    private void CalculateRaySpacing()
    {
        // For example, a 1 × 1 collider shrinks to 0.98 × 0.98. With 4 horizontal and 3 vertical
        // rays, the spacings are 0.98/3 and 0.98/2 = 0.49.
        bounds = boxCol.bounds;
        bounds.Expand(skinWidth * -2);

        horizontalRayCount = Mathf.Clamp(horizontalRayCount, 2, int.MaxValue);
        verticalRayCount = Mathf.Clamp(verticalRayCount, 2, int.MaxValue);

        horizontalRaySpacing = bounds.size.y / (horizontalRayCount - 1);
        verticalRaySpacing = bounds.size.x / (verticalRayCount - 1);
    }

    
    /// <summary>
    /// Method found in book - horizontal collision.
    /// </summary>
    private void HorizontalCollisions()
    {
        // Each ray reaches the frame's distance plus skinWidth from inside the box. A hit shortens
        // both the move and the remaining ray length, so later rays only count closer obstacles
        // and the nearest one wins. For example, dx = 0.2 with a hit at 0.11 leaves dx = 0.1.
        directionX = Mathf.Sign(deltaPosition.x);
        rayLength = Mathf.Abs(deltaPosition.x) + skinWidth;

        for (int i = 0; i < horizontalRayCount; i++)
        {
            // Rays start at the bottom corner on the moving side and step up by
            // horizontalRaySpacing.
            rayOrigin = (directionX == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
            rayOrigin += Vector2.up * (horizontalRaySpacing * i);

            hit = Physics2D.Raycast(rayOrigin, Vector2.right * directionX, rayLength, collisionMask);

            if (hit)
            {
                deltaPosition.x = (hit.distance - skinWidth) * directionX;
                rayLength = hit.distance;
                playerVelocity.x = 0;
            }
        }
    }

    /// <summary>
    /// Method found in book - vertical collision
    /// </summary>
    private void VerticalCollisions()
    {
        // anyHit is reset here and set again by any vertical hit. VerticalCollisions is the only
        // shown writer of the jumping animation flag apart from Awake.
        directionY = Mathf.Sign(deltaPosition.y);
        rayLength = Mathf.Abs(deltaPosition.y) + skinWidth;
        anyHit = false;

        for (int i = 0; i < verticalRayCount; i++)
        {
            rayOrigin = (directionY == -1) ? raycastOrigins.bottomLeft : raycastOrigins.topLeft;
            // Adding the clipped horizontal displacement casts each ray from where the player will
            // stand after this frame's sideways move.
            rayOrigin += Vector2.right * (verticalRaySpacing * i + deltaPosition.x);

            // Use a different collisionMask for when the player returns to normal type.
            // The total number of vertical rays is the distance from one end of the player to the other,
            // print the hit.collider.gameObject.layer to see what happens with collisionMask and bottomCollisionMask
            if (HurtInvincibleTimeLeft > 0)
            {
                hit = Physics2D.Raycast(rayOrigin, Vector2.up * directionY, rayLength, collisionMask);
            }
            else
            {
                hit = Physics2D.Raycast(rayOrigin, Vector2.up * directionY, rayLength, bottomCollisionMask);
            }
            

            if (hit)
            {
                anyHit = true;
                deltaPosition.y = (hit.distance - skinWidth) * directionY;
                rayLength = hit.distance;
                playerVelocity.y = 0;
            }
        }

        // When raycast length is 0 (indicating colliding with vertical objects) and isn't going up,
        // player cannot jump
        if (rayLength <= skinWidth + 0.019f && directionY != 1f && anyHit)
        {
            anim.SetBool(isJumping_hash, false);
        }
        // For first 0.12 secs of the game, player cannot jump to fix a bug
        else if (!isInWater && initialNoJumpTime > 0)
        {
            anim.SetBool(isJumping_hash, false);
        }
        else
        {
            anim.SetBool(isJumping_hash, true);
        }
    }

    
    /*
     * Linear displacement = v0 * t + 0.5 * a * t^2
     * Suppose v0 = 0, then linear displacement = 0.5 * a * t^2, = (0.5 * a * t) * t.
     * 
     * In our code below, we get the velocity by multiplying acceleration * time. So:
     * velocity = a * t
     * => linear displacement = (0.5 * a * t) * t = 0.5 * velocity * t
     * => linear displacement = 0.5 * velocity * t
     * => velocity = linear displacement / (0.5 * t)
     * => Also, assume velocity = linear displacement / t
     * => Therefore, by (=>), this differs from above equation by a constant which depends on player mass.
     */
    private void SetVerticalVelocity()
    {
        // Both branches add gravity, scaled by WaterGravityModifier in water, then clamp with a
        // lower bound. For example, gravity -40 with modifier 0.25 pulls at -10 per second squared
        // underwater.
        newVelocity = playerVelocity;
        if (!isInWater)
        {
            // Still moving up or in air --> gravity
            newVelocity.y += gravity * Time.deltaTime;

            // Make sure new velocity of the player is not greater than the max fall speed (i.e. capped)
            if (newVelocity.y < maxFallSpeed)
            {
                newVelocity.y = maxFallSpeed;
            }
        }
        else
        {
            newVelocity.y += gravity * Time.deltaTime * WaterGravityModifier;
            if (newVelocity.y < maxFallSpeedWater)
            {
                newVelocity.y = maxFallSpeedWater;
            }
        }

        playerVelocity = newVelocity;
    }

    /// <summary>
    /// DEPRECATED - Used during development to detect keypresses instead of buttonpresses.
    /// </summary>
    private void DetectKeyPress()
    {
        // Pressing a direction clears the other one. Releasing clears only its own. On land, Space
        // jumps only when isGrounded. Z repeats ShootButtonDown's conditions apart from the
        // game-state check.
        if (!isTransitionFrozen)
        {
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                SetIsMoveRight();
                SetNotMoveLeft();
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                SetIsMoveLeft();
                SetNotMoveRight();
            }
            if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                SetNotMoveRight();
            }
            if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                SetNotMoveLeft();
            }

            if (!isInWater)
            {
                if (Input.GetKeyDown(KeyCode.Space) && isGrounded)
                {
                    JumpButtonDown();
                }
            }
            else
            {
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    JumpButtonDown();
                }
            }

            if (Input.GetKeyUp(KeyCode.Space))
            {
                JumpButtonUp();
            }

            // Z key to shoot projectile
            if (Input.GetKeyDown(KeyCode.Z) && playerState == PlayerStates.Super && ShootGapTimeLeft <= 0)
            {
                FireProjectile();
                ShootGapTimeLeft = ShootGapDuration;
            }
        }
    }

    /// <summary>
    /// Activate a projectile object from the projectile object pool.
    /// </summary>
    private void FireProjectile()
    {
        // Takes the first inactive pooled projectile. If all are active, nothing fires, although
        // the sound has already played.
        gameSoundManager.Play("playerShoots");
        for (int i=0; i<projectiles.Count; i++)
        {
            if (!projectiles[i].activeInHierarchy)
            {
                // The position is set before activation, so the projectile becomes active already
                // at the spawn point.
                projectiles[i].transform.position = projectileSpawnPos.position;
                projectiles[i].SetActive(true);
                projectiles[i].GetComponent<Player_Projectile>().SetSpeed(this.transform.localScale.x == 1);
                break;
            }
        }
    }

    /// <summary>
    /// To determine when to change upgrade to super player state.
    /// Note that the length of the transitioning animtion has been made be approximately the same as the TransitTimeLeft.
    /// </summary>
    private void DetectTransition()
    {
        // The timer stops at zero or just below. The freeze is lifted and the level clock resumes
        // only when the state is a transition state, so a stale zero timer in Normal or Super does
        // nothing.
        if (TransitTimeLeft > 0)
        {
            TransitTimeLeft -= Time.deltaTime;
        }
        if (TransitTimeLeft <= 0 && playerState == PlayerStates.Normal2Super)
        {
            playerState = PlayerStates.Super;
            anim.SetBool(isTransitingSuper_hash, false);
            UnfreezeAfterTransition();
            levelManager.UnfreezeAllObjectsTransition();
            levelManager.GameSecLeftRunning = true;
        }
        else if (TransitTimeLeft <= 0 && playerState == PlayerStates.Super2Normal)
        {
            playerState = PlayerStates.Normal;
            anim.SetBool(isTransitingNormal_hash, false);
            UnfreezeAfterTransition();
            levelManager.UnfreezeAllObjectsTransition();
            levelManager.GameSecLeftRunning = true;
        }
    }


    /// <summary>
    /// Actual player movement method. Manipulates the player's velocity depending on which button it is pressed.
    /// Initial/immediate development based on https://freesprites.io/blog/2d-platformer-controller-part-2-horizontal-movement/ and with some guidance from chatgpt.
    /// Further refined based on book guidelines.
    /// </summary>
    public void SetPlayerMovement()
    {
        // Nothing changes while dying. Right takes priority over left. Each direction snaps speed
        // to at least initialMoveSpeed, which also turns opposite motion around at once: moving
        // left at -3 with an initial speed of 1 jumps straight to 1. After that, accRate ×
        // deltaTime is added each frame up to the cap for land, swimming or water floor.
        if (!isDying)
        {
            if (isMoveRight)
            {
                lastMoveLeft = false;
                transform.localScale = moveRightVector;

                // This is to make player moves off the initial zero velocity.
                // There's no slowly build-up of initial velocity if it's not set like this.
                if (playerVelocity.x <= initialMoveSpeed)
                {
                    playerVelocity.x = initialMoveSpeed;
                }

                if (!isInWater)
                {
                    // Increase player velocity until it hits max x velocity (i.e. max move speed)
                    if (playerVelocity.x < maxMoveSpeed)
                    {
                        playerVelocity.x += accRate * Time.deltaTime;
                        if (playerVelocity.x > maxMoveSpeed)
                        {
                            playerVelocity.x = maxMoveSpeed;
                        }
                    }
                }
                else
                {
                    if (!isGrounded) // moving horizontally in air
                    {
                        if (playerVelocity.x < maxSwimSpeedWater)
                        {
                            playerVelocity.x += accRate * Time.deltaTime;
                        }
                        // This cap sits outside the check above, so a speed already above the
                        // limit is pulled down at once.
                        if (playerVelocity.x > maxSwimSpeedWater)
                        {
                            playerVelocity.x = maxSwimSpeedWater;
                        }
                    }
                    else // moving horizontally in contact with sea floor
                    {
                        if (playerVelocity.x < maxSwimSpeedWater * WaterWalkSpeedModifier)
                        {
                            playerVelocity.x += accRate * Time.deltaTime;
                        }
                        // For example, landing on the sea floor at 4 with a floor cap of 2 drops
                        // the speed straight to 2.
                        if (playerVelocity.x > maxSwimSpeedWater * WaterWalkSpeedModifier)
                        {
                            playerVelocity.x = maxSwimSpeedWater * WaterWalkSpeedModifier;
                        }
                    }
                }

                anim.SetBool(isWalking_hash, true);
            }
            else if (isMoveLeft)
            {
                lastMoveLeft = true;
                transform.localScale = moveLeftVector;

                // Even at the left edge margin this snap still sets -initialMoveSpeed, and
                // LateUpdate then zeroes it when it clamps the position.
                if (playerVelocity.x >= -initialMoveSpeed)
                {
                    playerVelocity.x = -initialMoveSpeed;
                }

                if (myTransform.position.x > leftViewportVector3.x + 0.52f)
                {
                    // This is a bit redundant here since we have a failsafe check before
                    // the above "if" statement. Indeed, this "if" is for when the player reaches
                    // the horizontal wall, stop increasing the horizontal velocity.

                    if (!isInWater)
                    {
                        if (playerVelocity.x > -maxMoveSpeed)
                        {
                            playerVelocity.x += -accRate * Time.deltaTime;
                            // Cap velocity so that the player does not move too fast in the opposite direction
                            if (playerVelocity.x < -maxMoveSpeed)
                            {
                                playerVelocity.x = -maxMoveSpeed;
                            }
                        }
                    }
                    else
                    {
                        if (!isGrounded)
                        {
                            if (playerVelocity.x > -maxSwimSpeedWater)
                            {
                                playerVelocity.x += -accRate * Time.deltaTime;
                                if (playerVelocity.x < -maxSwimSpeedWater)
                                {
                                    playerVelocity.x = -maxSwimSpeedWater;
                                }
                            }
                        }
                        if (isGrounded)
                        {
                            if (playerVelocity.x > -maxSwimSpeedWater * WaterWalkSpeedModifier)
                            {
                                playerVelocity.x += -accRate * Time.deltaTime;
                                if (playerVelocity.x < -maxSwimSpeedWater * WaterWalkSpeedModifier)
                                {
                                    playerVelocity.x = -maxSwimSpeedWater * WaterWalkSpeedModifier;
                                }
                            }
                        }
                    }
                }

                anim.SetBool(isWalking_hash, true);
            }
            else
            {
                // Abrupt stop
                if (playerVelocity.x == 0)
                {
                    anim.SetBool(isWalking_hash, false);
                }

                // Brakes at 2.85 times accRate. With accRate 20, that is 57 per second, so a speed
                // of 5 stops in under 0.1 s. Braking runs only while the velocity still points in
                // the last pressed direction, and it stops at exactly zero.
                if (!lastMoveLeft && playerVelocity.x > 0)
                {
                    playerVelocity.x += -accRate * 2.85f * Time.deltaTime;

                    if (playerVelocity.x < 0)
                    {
                        playerVelocity.x = 0;
                        anim.SetBool(isWalking_hash, false);
                    }
                }
                else if (lastMoveLeft && playerVelocity.x < 0)
                {
                    playerVelocity.x += accRate * 2.85f * Time.deltaTime;

                    if (playerVelocity.x > 0)
                    {
                        playerVelocity.x = 0;
                        anim.SetBool(isWalking_hash, false);
                    }
                }
            }
        }


    }

    /// <summary>
    /// Choosing left cancels right.
    /// </summary>
    public void SetIsMoveLeft()
    {
        isMoveLeft = true;
        isMoveRight = false;
    }

    /// <summary>
    /// Clears only left, so a held right is kept.
    /// </summary>
    public void SetNotMoveLeft()
    {
        isMoveLeft = false;
    }

    /// <summary>
    /// Choosing right cancels left.
    /// </summary>
    public void SetIsMoveRight()
    {
        isMoveRight = true;
        isMoveLeft = false;
    }

    /// <summary>
    /// Clears only right, so a held left is kept.
    /// </summary>
    public void SetNotMoveRight()
    {
        isMoveRight = false;
    }

    /// <summary>
    /// For when player presses the jump button. Has conditions to determine when player is grounded for jumping or swimming.
    /// Actual jump velocity is achieved using playerVelocity.
    /// </summary>
    public void JumpButtonDown()
    {
        // JumpButtonPressed blocks repeats until JumpButtonUp. A land jump also needs isGrounded,
        // while a swim stroke works anywhere in water. Both replace vertical velocity instead of
        // adding to it.
        if (levelManager.gameState == LevelManager.GameStates.InGame && !isTransitionFrozen)
        {
            if (!isInWater)
            {
                if (!JumpButtonPressed && isGrounded)
                {
                    playerVelocity = new Vector2(playerVelocity.x, jumpSpeed);
                    jumpActivatedLeft = 1f;
                    JumpButtonPressed = true;
                    gameSoundManager.Play("playerJumps");
                }
            }
            else
            {
                // Can swim as long as isn't already swimming
                if (!JumpButtonPressed)
                {
                    playerVelocity = new Vector2(playerVelocity.x, jumpSpeed * SwimJumpModifier);
                    jumpActivatedLeft = 1f;
                    anim.SetBool("isSwimming", true);

                    JumpButtonPressed = true;
                }
            }
        }
    }

    /// <summary>
    /// For when player lets go of the jump button. Reduce height of jump.
    /// </summary>
    public void JumpButtonUp()
    {
        // Only an upward land jump is cut short. The pressed flag is cleared in every case, so the
        // next press can fire.
        if (playerVelocity.y > 0 && !isInWater)
        {
            float newVelY = playerVelocity.y * earlyJumpEndModifier;
            playerVelocity = new Vector2(playerVelocity.x, newVelY);
        }

        JumpButtonPressed = false;
    }

    /// <summary>
    /// For when player presses the shoot button. Has conditions to shoot, must be in super state. And also to check if the shoot gap timer is at 0.
    /// </summary>
    public void ShootButtonDown()
    {
        // Shooting needs the in-game state, no freeze, the Super form and an elapsed gap. Each
        // shot restarts the gap at ShootGapDuration.
        if (levelManager.gameState == LevelManager.GameStates.InGame 
            && !isTransitionFrozen 
            && playerState == PlayerStates.Super 
            && ShootGapTimeLeft <= 0)
        {
            FireProjectile();
            ShootGapTimeLeft = ShootGapDuration;
        }
    }

    public void ShootButtonUp()
    {
        
    }

    /// <summary>
    /// Shows groundCheck in Scene view by drawing gizmos.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(groundCheck.position, CollisionRadius);
    }

    /// <summary>
    /// Method to move camera. Note that camera has a limit though, and does not keep on moving once reaching the level horizontal ends.
    /// </summary>
    public void MoveCamera()
    {
        // Scrolls only to the right, by exactly the amount the player has passed the 42% mark, so
        // the player stays on that mark. For example, a mark at x = 5 with the player at 5.3 moves
        // the camera 0.3 right.
        viewportmid = mainCam.ViewportToWorldPoint(moveCameraPosition);
        if (myTransform.position.x > viewportmid.x)
        {
            newCamPos = mainCam.transform.position;
            newCamPos.x += myTransform.position.x - viewportmid.x;
            mainCam.transform.position = newCamPos;
        }
    }


    /// <summary>
    /// Reference - need to read more on State pattern online
    /// https://stackoverflow.com/questions/74919122/state-machine-vs-state-pattern-in-unity
    /// Furthermore:
    /// https://gamedev.stackexchange.com/questions/130843/what-is-the-essential-difference-between-state-machines-and-state-design-pattern
    /// </summary>
    public void FreezeOnTransition()
    {
        // Sets only the flag. Update then skips movement, input and the timers until
        // UnfreezeAfterTransition clears it.
        isTransitionFrozen = true;
    }

    public void UnfreezeAfterTransition()
    {
        isTransitionFrozen = false;
    }

    /// <summary>
    /// Stops the animator and sets the pause flag. Movement is not gated here.
    /// </summary>
    public void FreezeOnPause()
    {
        anim.speed = 0;
        isPauseFrozen = true;
    }

    public void UnfreezeAfterPause()
    {
        anim.speed = 1;
        isPauseFrozen = false;
    }

    /// <summary>
    /// Pauses the level clock, freezes the player and level objects, and starts the transition
    /// timer. DetectTransition finishes the change to Super when the timer runs out.
    /// </summary>
    public void UpgradeToSuper()
    {
        levelManager.GameSecLeftRunning = false;
        FreezeOnTransition();
        playerState = PlayerStates.Normal2Super;
        anim.SetBool(isTransitingSuper_hash, true);
        TransitTimeLeft = TransitDuration;
        levelManager.FreezeAllObjectsTransition();
        gameManager.PlayerToSuper();
    }


    /// <summary>
    /// After being hit, different responses based on whether player is normal or super
    /// </summary>
    public void GotHit()
    {
        // Hits during Normal2Super or Super2Normal match neither branch and are ignored.
        if (playerState == PlayerStates.Super)
        {
            Degrade();
            gameSoundManager.Play("TransitDown");
        }
        else if (playerState == PlayerStates.Normal)
        {
            Starts_Dying();
        }
    }

    /// <summary>
    /// Runs the same freeze sequence as UpgradeToSuper toward Normal and also starts hurt
    /// invincibility. While that timer is positive, vertical rays use collisionMask.
    /// </summary>
    public void Degrade()
    {
        levelManager.GameSecLeftRunning = false;
        FreezeOnTransition();
        playerState = PlayerStates.Super2Normal;
        anim.SetBool(isTransitingNormal_hash, true);
        TransitTimeLeft = TransitDuration;
        levelManager.FreezeAllObjectsTransition();
        gameObject.layer = 9; // HurtInvincible
        anim.SetBool(isBlinking_hash, true);

        HurtInvincibleTimeLeft = HurtInvincibleDuration;
        gameManager.PlayerToNormal();
    }

    /// <summary>
    /// The layer is restored only if it is still the hurt layer, so a layer set by Starts_Dying in
    /// the meantime is not overwritten.
    /// </summary>
    public void DetectHurtInvincibility()
    {
        if (HurtInvincibleTimeLeft > 0)
        {
            HurtInvincibleTimeLeft -= Time.deltaTime;
            if (HurtInvincibleTimeLeft <= 0)
            {
                anim.SetBool(isBlinking_hash, false);
                if (gameObject.layer == 9)
                {
                    gameObject.layer = 8; // Player layer at 8.
                }
            }
        }
    }

    /// <summary>
    /// Switching gameState to Dying sends Update to the death branch from the next frame. Moving
    /// the body, StompBox and FootTrigger to the pass-through layer lets the fall go through the
    /// level. DieFreezeTimeLeft starts the pause before the death jump.
    /// </summary>
    public void Starts_Dying()
    {
        gameSoundManager.Stop();
        gameSoundManager.Play("playerDies");
        isDying = true;
        levelManager.GameSecLeftRunning = false;
        levelManager.gameState = LevelManager.GameStates.Dying;

        isInvincible = false;
        isInvincibleEnding = false;
        anim.SetBool(isInvincible_hash, isInvincible);
        anim.SetBool(isInvincibleEnding_hash, isInvincible);
        anim.SetBool(isBlinking_hash, false);
        anim.SetBool(isDying_hash, true);
        levelManager.GameOverStarts();
        gameObject.layer = 16; // Player_Pass_Through
        gameObject.transform.Find("StompBox").gameObject.layer = 16;
        gameObject.transform.Find("FootTrigger").gameObject.layer = 16;

        DieFreezeTimeLeft = DieFreezeDuration;
    }

    /// <summary>
    /// Calling it again restarts the full duration.
    /// </summary>
    public void SetInvincible()
    {
        isInvincible = true;
        anim.SetBool(isInvincible_hash, isInvincible);
        InvincibleTimeLeft = InvincibleDuration;
    }

    /// <summary>
    /// Turning the collider off and on again makes the physics engine register it afresh, so
    /// overlaps present now are reported as new contacts. The ending animation starts once less
    /// than 1.99 s remain. With a duration of 10, that is after about 8.01 s.
    /// </summary>
    public void DetectInvincibility()
    {
        if (InvincibleTimeLeft > 0)
        {
            InvincibleTimeLeft -= Time.deltaTime;
            if (InvincibleTimeLeft <= 0)
            {
                isInvincible = false;
                isInvincibleEnding = false;
                boxCol.enabled = false;
                boxCol.enabled = true;
                anim.SetBool(isInvincible_hash, isInvincible);
                anim.SetBool(isInvincibleEnding_hash, isInvincible);
            }
        }

        if (InvincibleTimeLeft < 1.99f && isInvincible && !isInvincibleEnding)
        {
            isInvincibleEnding = true;
            anim.SetBool(isInvincibleEnding_hash, isInvincibleEnding);
        }
    }

    /// <summary>
    /// Clears the swim animation flag that JumpButtonDown sets.
    /// </summary>
    public void NotSwimming()
    {
        anim.SetBool("isSwimming", false);
    }

    /// <summary>
    /// Both colliders are turned off so nothing else touches the player after winning, and the
    /// invincibility animations are cleared before the fade starts.
    /// </summary>
    public void Won()
    {
        isWonFrozen = true;
        boxColStompBox.enabled = false;
        boxCol.enabled = false;
        anim.SetFloat("walkSpeed", 0);
        isInvincible = false;
        isInvincibleEnding = false;
        anim.SetBool(isInvincible_hash, isInvincible);
        anim.SetBool(isInvincibleEnding_hash, isInvincible);

        anim.SetBool("isFading", true);
    }
}
