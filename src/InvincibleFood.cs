/*
 * A power-up that rises to endPos at appearSpeed once Appearing is set, then enables its collider
 * so the player can take it. Pickup makes the player invincible, adds 500 score at its position,
 * plays a sound and deactivates its parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvincibleFood : MovableWorldObject
{
    public PlayerController player;
    private BoxCollider2D boxCol;
    public Transform startPos;
    public Transform endPos;
    public Animator anim;
    public LevelManager levelManager;
    public GameSoundManager gameSoundManager;

    //~~States and Parameters
    public float appearSpeed;
    public bool Appearing;
    
    void Awake()
    {
        anim = GetComponent<Animator>();
        player = FindObjectOfType<PlayerController>();
        boxCol = GetComponent<BoxCollider2D>();
        levelManager = FindObjectOfType<LevelManager>();
        gameSoundManager = FindObjectOfType<GameSoundManager>();
    }

    void Update()
    {
        // Rising depends on the level state and on the player's transition freeze; Freeze here
        // only stops the animator.
        if (levelManager.gameState == LevelManager.GameStates.InGame && Appearing && !player.isTransitionFrozen)
        {
            gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, endPos.position, appearSpeed * Time.deltaTime);

            //~~keep checking food has appeared yet
            if (gameObject.transform.position == endPos.position)
            {
                // MoveTowards returns the target itself once it is within one step, so the exact
                // comparison above does succeed.
                Appearing = false;
                boxCol.enabled = true;
                
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            player = col.gameObject.GetComponent<PlayerController>();
            player.SetInvincible();

            gameSoundManager.Play("TransitUp");
            levelManager.IncreaseScore(500, gameObject.transform.position);

            // The parent is turned off, so the whole pickup disappears, not only this child.
            transform.parent.gameObject.SetActive(false);
        }
    }

    public override void Unfreeze()
    {
        anim.speed = 1;
    }

    public override void Freeze()
    {
        anim.speed = 0;
    }
}
