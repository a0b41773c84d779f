/*
 * Drives a monster that rests on the ground, leaps forward, and lands back into rest. Awake runs
 * the shared Monster setup and arms the idle timer. Update then switches between an idle countdown
 * and a jump phase. During the jump, the ground check waits for a minimum airtime, so the monster
 * is not counted as landed in the frames right after takeoff. A stomped or fading monster drops
 * through to the shared fade steps.
 */
using UnityEngine;

public class Jumpy : Monster
{
    [Header("Ground Check (specific for jumpy)")]
    [SerializeField]
    private Transform groundCheck;
    [SerializeField]
    private float CollisionRadius;
    [SerializeField]
    private LayerMask WhatIsGround;
    [SerializeField]
    private bool isGrounded;

    [Header("Jumping paramters for jumpy")]
    public float idleDuration;
    public float idleLeft;
    public float jumpForce;
    public bool isJump;
    public float minJumpDuration;
    public float minJumpLeft;

    // Start is called before the first frame update
    void Awake()
    {    
        // Runs the shared setup, which fetches components, finds the stomp level, sets the initial
        // velocity and freezes the monster until its activator is crossed.
        Initialization();
        idleLeft = idleDuration;
        isJump = false;
    }

    // Update is called once per frame
    void Update()
    {

        // Like Monster.Update it halts outside InGame.
        if (levelManager.gameState == LevelManager.GameStates.InGame && appeared && !isDying && !frozen) {
            // Idle mode where jumpy is not jumping
           
            if (!isJump) {
                rb2D.velocity = new Vector2(0, rb2D.velocity.y);
                if (idleLeft > 0) {
                    idleLeft-=Time.deltaTime;
                    if (idleLeft <= 0) {
                        isJump = true;
                        // When idleLeft runs out, the jump launches with MoveSpeed sideways and
                        // jumpForce upward. Both timers are rearmed here: idleLeft for the next
                        // rest and minJumpLeft as airtime before ground checks begin.
                        rb2D.velocity = new Vector2(MoveSpeed,jumpForce);
                        anim.SetBool("isJump", true);
                        idleLeft = idleDuration;
                        minJumpLeft = minJumpDuration;
                    }
                }
            }

            // Jumping is happening
            else {
                rb2D.velocity = new Vector2(MoveSpeed, rb2D.velocity.y);
                if (minJumpLeft > 0) {
                    minJumpLeft -= Time.deltaTime;
                }
                
                else {                  
                    // The monster's own collider is turned off around the overlap test and turned
                    // back on right after it.
                    boxCol.enabled = false;
                    isGrounded = Physics2D.OverlapCircle(groundCheck.position, CollisionRadius, WhatIsGround);
                    boxCol.enabled = true;

                    if (isGrounded) {
                        isJump = false;
                        rb2D.velocity = new Vector2(0, 0);
                        anim.SetBool("isJump", false);
                    }
                }
                // If jumpy is in the air, detect broken wall and turn direction
                DetectSideCollide();
            }
            
        }
    
        else if (isStomped && !frozen) {
             DetectFadeWait();
        }

        else if (isFading && !frozen) {
            Fading();
        }
    }

    // For ground check
    private void OnDrawGizmos() {
        Gizmos.DrawWireSphere(groundCheck.position, CollisionRadius);
    }

    
}
