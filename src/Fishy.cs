/*
 * Moves a monster sideways at a constant speed with its body kept kinematic, so gravity has no
 * effect on it. Unfreezing puts it on layer 20 instead of the base layer 12.
 */
using UnityEngine;

public class Fishy : Monster
{


    // Update is called once per frame
    void Update()
    {   
         if (levelManager.gameState == LevelManager.GameStates.InGame && appeared && !isDying && !frozen)
        {                       
            // Set monster to move left after activator, once per setting
            if (rb2D.velocity.x != MoveSpeed) {
                rb2D.velocity = new Vector2(MoveSpeed, rb2D.velocity.y);
            }

            // This runs every active frame, so the next frame makes the body kinematic again even
            // after Unfreeze turns that off.
            rb2D.isKinematic = true;
        }  
    }

    public override void Unfreeze() {
        if (appeared && levelManager.gameState == LevelManager.GameStates.InGame) {           
            anim.speed = 1f;
            frozen = false;          
            if (!isStomped && !isFading) {     
                rb2D.isKinematic = false;                   
                rb2D.velocity = velocityBeforeFreeze;         
            }
            if (!isDying) {                       
                transform.gameObject.layer = 20;         
            }
            
        }        
}
}
