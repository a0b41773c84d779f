/*
 * Moves a monster through a kinematic up-and-down cycle: a fast rise to one of two top points,
 * then a slow sink to a bottom point, drifting left throughout. Each frame, Update sets the
 * velocity from the current heading. At the bottom it picks a new top point at random and turns
 * upward; at the top it turns downward.
 */
using UnityEngine;

public class Octopus : Monster
{  
        [Header("Variables Specific to Octopus")]
        // Boolean to check if octopus heading top
        public bool HeadingTop;

        // Positions
        public Transform highestPosition;
        public Transform highestpositionA;
        public Transform highestpositionB;
        public Transform lowestPosition;   

        void Start() {
            HeadingTop = false;
            
        }

        // Update is called once per frame
        void Update()
        {
            if (levelManager.gameState == LevelManager.GameStates.InGame && appeared && !isDying && !frozen)
            {
                rb2D.isKinematic = true;
            // If the octopus is heading top
                if (HeadingTop) {
                    // MoveSpeed is read before it is overwritten, so the first frame of each phase
                    // still uses the previous phase's speed. For example, the first rising frame
                    // moves at -1.2, not -3.
                    rb2D.velocity = new Vector2(MoveSpeed, 9f);
                    MoveSpeed = -3f;
                    
                }

            // If the octopus is not heading top, go down
                else {
                    rb2D.velocity = new Vector2(MoveSpeed, -1.5f);
                    MoveSpeed = -1.2f;                  
                   
                }

            // Boundaries for going down and heading top
                if (transform.position.y >= highestPosition.position.y) {
                    HeadingTop = false;
                    anim.SetBool("isUp", false);
                   
                }
                else if (transform.position.y <= lowestPosition.position.y) {
                    // With two int arguments, Range excludes the upper bound, so r is 0 or 1 and
                    // each top point has an even chance.
                    float r = UnityEngine.Random.Range(0,2);
                
                    if (r < 0.5) {
                    highestPosition = highestpositionA;
                    }
                    else { 
                    highestPosition = highestpositionB;
                    }
                HeadingTop = true;
                anim.SetBool("isUp", true);
                }
            }
        }

        public override void Unfreeze() {
            if (appeared && levelManager.gameState == LevelManager.GameStates.InGame) {           
            anim.speed = 1f;
            frozen = false;          
            // Unlike the base version, the saved velocity is never restored. The body is made
            // non-kinematic only for a dying octopus.
            if (isDying) {                       
                rb2D.isKinematic = false;
            }

            if (!isDying) {                          
                transform.gameObject.layer = 20;         
            }
            
        }        
    }
}
