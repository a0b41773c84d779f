using UnityEngine;

/// <summary>
/// Moves back and forth between Position1 and Position2 on a kinematic body.
/// </summary>
public class LoopingMonster : Monster
{
    [Header("Additional Variables for Looping Monsters")]
    public Transform Position1;
    public Transform Position2;
    public Transform targetPosition;

   
    void Start() {
        targetPosition = Position1;
    }

    // Update is called once per frame
    void Update()
    {            
        if (levelManager.gameState == LevelManager.GameStates.InGame) {
            if (appeared && !isDying && !frozen)
            {
                // Loop the monster movement between positions.
                transform.position = Vector3.MoveTowards(transform.position, targetPosition.position, MoveSpeed * Time.deltaTime);                   
                rb2D.isKinematic = true;
            }

            // The exact position comparison works because MoveTowards stops exactly on the target.
            if (transform.position == Position1.position) {
                targetPosition = Position2;
            }

            if (transform.position == Position2.position) {
                targetPosition = Position1;
            }
        }
    }

    public override void Unfreeze() {
        if (appeared && levelManager.gameState == LevelManager.GameStates.InGame) {           
            anim.speed = 1f;
            frozen = false;          
            // A dying monster becomes dynamic again so ThrowDown's fall can continue after a
            // pause.
            if (isDying) {                       
                rb2D.isKinematic = false;
                rb2D.velocity = velocityBeforeFreeze;        
            }

            if (!isDying) {
                rb2D.isKinematic = true;                             
                transform.gameObject.layer = 20;         
            }
            
        }        
}

    // Looping monsters are thrown down instead of flattened when stomped
    public override void StompedByPlayer(Collider2D col) {

        // Reset monster's ability to attack
        canHarmPlayer = false;

        // Play sound and animation for monster being killed & let monster fall to ground
        anim.SetBool(isKilled_hash, true);
        isDying = true;

        // Avoid monster colliding with other monsters
        transform.gameObject.layer = 16;
        transform.gameObject.transform.parent.gameObject.layer = 16;

        // Player bounces off monster after killing it
        player.playerVelocity.y = PlayerBounceForce;

        // Increase score
        levelManager.IncreaseScore(KillScoreValue, transform.gameObject.transform.position); // increase score when player step on monster
        ThrowDown();    
        gameSoundManager.Play("enemyKilled");
        
    }
}
