using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rises out of a box, then walks under gravity, reversing at walls. Touching the player removes it
/// and scores.
/// </summary>
public class TransformFood : MovableWorldObject
{
    //~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
    //~~Prefabs and public gameObjects
    [Header("Components and GameObjects")]
    BoxCollider2D boxCol;
    public Transform startPos;
    public Transform endPos;
    public Rigidbody2D rb2D;
    public int ScoreValue;
    public LevelManager levelManager;
    PlayerController player;
    public GameSoundManager gameSoundManager;

    //~~~~~~~~~~~~~~~~
    //~~States and Parameters
    [Header("States and Parameters")]
    public float appearSpeed;
    public bool Appearing;
    public bool Appeared;
    public float moveSpeed;
    public bool frozen;
    public Vector2 velocityBeforeFreeze;

    //~~~~~~~~~~~~~~~~~~~~~~
    //~~checkpoint at sides
    [Header("Side Collision Detection")]
    public bool isColliding;     //~~detects whether the platform is colliding with any wall
    public Transform startPoint;
    public Transform endPoint;
    public LayerMask layermask;

    void Awake()
    {
        boxCol = GetComponent<BoxCollider2D>();
        levelManager = FindObjectOfType<LevelManager>();
        // The Rigidbody lives on the parent, not on this object.
        rb2D = GetComponentInParent<Rigidbody2D>();
        player = FindObjectOfType<PlayerController>();
        gameSoundManager = FindObjectOfType<GameSoundManager>();
    }

    //~~Update is called once per frame
    void Update()
    {
        // A non-short-circuit & on two bools gives the same result as &&.
        if(Appearing & !frozen)
        {            
            gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, endPos.position, appearSpeed * Time.deltaTime);

            //~~keep checking food has appeared yet
            if (gameObject.transform.position == endPos.position)
            {
                Appearing = false;
                boxCol.enabled = true;
                // Physics turns dynamic only after rising. Mass 0.001 lets it barely push what it
                // touches.
                rb2D.isKinematic = false;
                rb2D.mass = 0.001f;
                rb2D.velocity = new Vector2(moveSpeed, 0f);
                Appeared = true;
            }
        }

        //~~if the food had appear, it will move until it collides with something then reverse its direction
        if (Appeared & !frozen)
        {
            // Horizontal speed is re-applied every frame. y is kept so gravity still acts.
            rb2D.velocity = new Vector2(moveSpeed, rb2D.velocity.y);
            DetectSideCollide();
        }
    }
	
    //~~dectects collision with player
	void OnCollisionEnter2D(Collision2D col)
    {
		if(col.gameObject.CompareTag("Player"))
        {
            gameSoundManager.Play("TransitUp");
            // Both branches remove the food and score ScoreValue. Only a Normal player is
            // upgraded.
            if (player.playerState == PlayerController.PlayerStates.Normal)
            {
                player.UpgradeToSuper();
                transform.parent.gameObject.SetActive(false);
                levelManager.IncreaseScore(ScoreValue, gameObject.transform.position);
            }

            //~~else player is already super
            else
            {
                transform.parent.gameObject.SetActive(false);
                levelManager.IncreaseScore(ScoreValue, gameObject.transform.position);
            }                        
        }		
	}

    void DetectSideCollide()
    {
        // True if the line between the two side points hits anything on layermask.
        isColliding = Physics2D.Linecast(startPoint.position, endPoint.position, layermask);

        //~~if collides, change direction
        if (isColliding)
        {
            // Flips speed and the parent's x scale so the sprite faces the new direction. For
            // example, 2 becomes -2.
            moveSpeed = moveSpeed * -1;
            rb2D.velocity = new Vector2(moveSpeed, 0);
            transform.parent.localScale = new Vector2(transform.parent.localScale.x * -1, transform.parent.localScale.y);
        }
    }
    
    void OnDrawGizmos()
    {
        Gizmos.DrawLine(startPoint.position, endPoint.position);
    }

    public override void Freeze()
    {
        // Velocity is saved before the body goes kinematic and is zeroed, so Unfreeze can restore
        // it.
        velocityBeforeFreeze = rb2D.velocity;
        rb2D.isKinematic = true;
        rb2D.velocity = new Vector2(0f, 0f);
        boxCol.enabled = false;
        frozen = true;
    }

    public override void Unfreeze()
    {
        rb2D.velocity = velocityBeforeFreeze;
        // Body and collider wake only once the food has risen out of its box.
        rb2D.isKinematic = !Appeared;
        boxCol.enabled = Appeared;
        frozen = false;
    }

}
