using UnityEngine;

/// <summary>
/// Walks right until stomped, then drops until a shredder disables it. While frozen it does not
/// move at all.
/// </summary>
public class Shell : MovableWorldObject
{
    public PlayerController player;
    public LevelManager levelManager;
    public GameSoundManager gameSoundManager;
    public Transform stompPos;

    public Collider2D BoxCol;
    public bool isFrozen;
    public bool isFalling;

    public float moveSpeed;
    public float fallSpeed;

    public float PlayerBounceForce;

    void Awake()
    {
        BoxCol = GetComponent<BoxCollider2D>();
        player = FindObjectOfType<PlayerController>();
        levelManager = FindObjectOfType<LevelManager>();
        gameSoundManager = FindObjectOfType<GameSoundManager>();

        isFalling = false;
    }

    void OnEnable()
    {
        isFalling = false;
        isFrozen = false;
        // Reset on every enable so a reactivated shell walks again on layer 12, after a stomp
        // switched it to 16.
        gameObject.layer = 12;
    }

    void Update()
    {
        // While it is not frozen,
        if(!isFrozen)
        {
            // Move to the right.
            if(!isFalling)
            {
                transform.Translate(moveSpeed * Time.deltaTime, 0f, 0f);
            }
            // If player is on  top of this enemy, fall down.
            else
            {
                // fallSpeed is applied as is, so it must be negative for the shell to move down.
                transform.Translate(0f, fallSpeed * Time.deltaTime, 0f);
            }
        }
    }

    public override void Unfreeze()
    {
        isFrozen = false;
    }

    public override void Freeze()
    {
        isFrozen = true;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Killing player.
        if (col.gameObject.CompareTag("Player"))
        {
            // When player's postion is higher than enemy's,
            if (player.transform.position.y > stompPos.position.y)
            {
                // Kill the enemy, play sound, and bounce the player.
                isFalling = true;
                gameObject.layer = 16;
                player.playerVelocity.y = PlayerBounceForce;
                gameSoundManager.Play("enemyKilled");
            }
            // If player is invincible, kill the enemy.
            else if (player.isInvincible)
            {
                // Kill the enemy, play sound.
                isFalling = true;
                gameObject.layer = 16;
                gameSoundManager.Play("enemyKilled");
            }
            // If player is not invincible and not hurt invincible,
            else if(player.HurtInvincibleTimeLeft <= 0)
            {
                // Player gets hit.
                player.GotHit();
            }
        }
        // When it touches the Left_Shredder or Bottom_Shredder,
        else if (col.gameObject.CompareTag("Left_Shredder") || col.gameObject.CompareTag("Bottom_Shredder"))
        {
            // It is deactivated.
            gameObject.SetActive(false);
        }
    }
}
