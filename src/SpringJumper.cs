/*
 * Moves the player on a spring. PlayerDrops1 to 3 lower the player by set distances, and
 * PlayerBounces gives an upward velocity. Each of these acts only while stillStepped is true, and
 * this class never sets that flag, so clearing it stops the remaining moves. Freeze and Unfreeze
 * stop and resume the animation.
 */
using UnityEngine;

public class SpringJumper : MovableWorldObject
{
    public Animator anim;

    public PlayerController player;
    public Rigidbody2D playerRb2D;
    public GameSoundManager gameSoundManager;

    public float dropdistance1;
    public float dropdistance2;
    public float dropdistance3;

    public bool stillStepped;
    public float jumpForce;

    void Awake()
    {
        anim = GetComponent<Animator>();
        player = FindObjectOfType<PlayerController>();
        playerRb2D = player.GetComponent<Rigidbody2D>();
        gameSoundManager = FindObjectOfType<GameSoundManager>();
    }

    /// <summary>
    /// Re-enabling sets the animation speed back to 1, even if the object was disabled while
    /// frozen.
    /// </summary>
    void OnEnable()
    {
        Unfreeze();
    }

    /// <summary>
    /// isStepped is cleared whether or not the player is still on the spring. jumpForce replaces
    /// the player's vertical velocity rather than adding to it.
    /// </summary>
    public void PlayerBounces()
    {
        if(stillStepped)
        {
            gameSoundManager.Play("springUp");
            player.playerVelocity.y = jumpForce;
        }
        
        anim.SetBool("isStepped", false);
    }

    public void PlayerDrops1()
    {
        if(stillStepped)
        {
            // Moves the Transform directly instead of going through playerRb2D. Assigning a
            // Vector2 keeps x, sets z to 0 and lowers y, so y 2.0 with distance 0.1 becomes 1.9.
            player.transform.position = new Vector2(player.transform.position.x, player.transform.position.y - dropdistance1);
        }        
    }
    public void PlayerDrops2()
    {
        if(stillStepped)
        {
            player.transform.position = new Vector2(player.transform.position.x, player.transform.position.y - dropdistance2);
            // Only the second drop plays the compress sound.
            gameSoundManager.Play("springDown");
        }
    }
    public void PlayerDrops3()
    {
        if(stillStepped)
        {
            player.transform.position = new Vector2(player.transform.position.x, player.transform.position.y - dropdistance3);
        }
    }

    public override void Freeze()
    {
        anim.speed = 0f;
    }

    public override void Unfreeze()
    {
        anim.speed = 1f;
    }

}
