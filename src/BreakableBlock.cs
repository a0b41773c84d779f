using UnityEngine;

public class BreakableBlock : MovableWorldObject
{
	/// <summary>
	/// world chooses the idle animation in OnEnable; values beyond 0 to 4 leave the current
	/// animation playing.
	/// </summary>
	[Header("0-Green 1-Desert 2-Castle 3-Winter 4-Underground")]
    public int world = 0;
    
    /* ----- GAME OBJECTS / COMPONENTS ----- */
    [Header("Components or Game Objects")]
    public PlayerController player;
    public Rigidbody2D playerRb2D;
    public Animator parentAnim; // Parent animation so we can control the Coin Spawning
    public LevelManager levelMan;
    BoxCollider2D boxCol;
    SpriteRenderer spriteRend;
    /// <summary>
    /// Hashing once avoids a string lookup on each SetBool.
    /// </summary>
    public int isBreak_hash = Animator.StringToHash("isBreak");
    public int isJump_hash = Animator.StringToHash("isJump");

    [Header("Reward")]
    public int ScoreValue;

    [Header("Sound Effects")]
    /* ----- SOUND EFFECTS ----- */
    public GameSoundManager gameSoundManager;

    void Awake()
    {
        player = FindObjectOfType<PlayerController>();
        playerRb2D = player.GetComponent<Rigidbody2D>();
        parentAnim = GetComponentInParent<Animator>();
        levelMan = FindObjectOfType<LevelManager>();
        // The collider and renderer sit on the parent, which the player actually hits; this object
        // only holds the trigger.
        boxCol = transform.parent.gameObject.GetComponent<BoxCollider2D>();
        spriteRend = GetComponentInParent<SpriteRenderer>();
        gameSoundManager = FindObjectOfType<GameSoundManager>();
    }

    void OnEnable()
    {
        parentAnim.speed = 1;
        boxCol.enabled = true;
        switch (world)
        {
            case 0:
                parentAnim.Play("breakable_green_still");
                break;
            case 1:
                parentAnim.Play("breakable_desert_still");
                break;
            case 2:
                parentAnim.Play("breakable_castle_still");
                break;
            case 3:
                parentAnim.Play("breakable_ice_still");
                break;
            case 4:
                parentAnim.Play("breakable_underground_still");
                break;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        //if hit player head and cannot hit block time allows to knock the block
        if (col.gameObject.CompareTag("Player"))
        {
            if(player.CannotKnockBlockTimeLeft <= 0)
            {
                // Starts the cooldown so one jump cannot knock the block more than once.
                player.CannotKnockBlockTimeLeft = player.CannotKnockBlockDuration;
                // A small downward speed stops the player's rise at the block.
                player.playerVelocity.y = -0.1f;

                //upon hitting box with jump
                if (player.playerState == PlayerController.PlayerStates.Super)
                {
                    //hide collider and sprite
                    boxCol.enabled = false;
                    spriteRend.enabled = false;

                    //reveals particle coins
                    parentAnim.SetBool(isBreak_hash, true);

                    //break block sound
                    gameSoundManager.Play("brickSmashed");

                    //produces coin
                    levelMan.IncreaseScore(ScoreValue);
                }
                else
                {
                    //play bounce animation
                    parentAnim.SetBool(isJump_hash, true);

                    //hit block sound
                    gameSoundManager.Play("brickBumped");
                    // Only the Super state breaks the block; other states just make it bounce.
                    return;
                }
            }            
        }
    }

    /// <summary>
    /// Freezing stops the animation and turns off the collider, so a frozen block cannot be hit.
    /// </summary>
    public override void Freeze()
    {
        parentAnim.speed = 0;
        boxCol.enabled = false;
        //need to bypass parent override to restart the animation so i did not call the base override
    }

    public override void Unfreeze()
    {
        parentAnim.speed = 1;
        // A block broken by the Super player keeps its sprite hidden and stays passable.
        boxCol.enabled = spriteRend.enabled;
    }
}
