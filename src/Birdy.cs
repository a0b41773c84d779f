using UnityEngine;

/// <summary>
/// Similar to fishy, moving in a loop, but with looping movements and no explosions and can be hit
/// </summary>
public class Birdy : LoopingMonster
{
    private void Update()
    {
        if (levelManager.gameState == LevelManager.GameStates.InGame)
        {
            if (appeared && !isDying && !frozen)
            {
                // Move to the target position over time
                transform.position = Vector3.MoveTowards(transform.position, targetPosition.position, MoveSpeed * Time.deltaTime);
                // Making the body kinematic each frame while moving keeps physics from pulling it
                // off the path set by MoveTowards.
                rb2D.isKinematic = true;
            }

            // Check if the monster has reached the target position
            if (transform.position == Position1.position)
            {
                targetPosition = Position2;
                transform.localScale = new Vector2(-1, 1);
            }
            if (transform.position == Position2.position)
            {
                targetPosition = Position1;
                transform.localScale = new Vector2(1, 1);
            }
        }
    }
}
