using StatePattern;
using UnityEngine;

/// <summary>
/// Very similar to Birdy, except this drops stones down below
/// </summary>
public class BombBird : LoopingMonster
{
    /// <summary>
    /// These stone fields are not read in this Update.
    /// </summary>
    public float nextStoneSpawnTime;
    public float nextStoneSpwanLeft;
    public bool haveStone;
    private void Update()
    {
        if (levelManager.gameState == LevelManager.GameStates.InGame)
        {
            if (appeared && !isDying && !frozen)
            {
                // Move to the target position over time
                transform.position = Vector3.MoveTowards(transform.position, targetPosition.position, MoveSpeed * Time.deltaTime);
                rb2D.isKinematic = true;
            }

            // Check if the monster has reached the target position
            if (transform.position == Position1.position)
            {
                transform.localScale = new Vector3(-1, 1, 1);
                targetPosition = Position2;
            }
            if (transform.position == Position2.position)
            {
                transform.localScale = new Vector3(1, 1, 1);
                targetPosition = Position1;
            }
        }
    }
}
