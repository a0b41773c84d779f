/*
 * Hurts the player on touch, but is destroyed when an invincible player touches it. GotHit scores
 * it, disables its collider, stops its animation and starts a fade; Update then lowers the sprite
 * alpha each frame until the object deactivates. The frozen flag pauses both the animation and the
 * fade.
 */
using UnityEngine;

public class TubeTrap : MovableWorldObject
{
    public BoxCollider2D boxCol;
    public SpriteRenderer spriteRend;
    public LevelManager levelManager;
    PlayerController player;
    public GameSoundManager gameSoundManager;
    public Animator anim;

    public bool isFading;
    public float FadeRate;
    public float FadeLeft;
    public int ScoreValue;

    public bool frozen;
    public Color color;
    
    
    void Awake()
    {
        levelManager = FindObjectOfType<LevelManager>();
        anim = GetComponent<Animator>();
        boxCol = GetComponent<BoxCollider2D>();
        spriteRend = GetComponent<SpriteRenderer>();
        player = FindObjectOfType<PlayerController>();
        gameSoundManager = FindObjectOfType<GameSoundManager>();
    }

    void OnEnable()
    {
        Unfreeze();
    }

    void Update()
    {
        if (isFading && !frozen)
        {
            // FadeRate is taken per frame, not scaled by time: with FadeRate 0.3, alpha goes 0.5,
            // then 0.2, which is below 0.3, so the object deactivates on the second frame.
            FadeLeft -= FadeRate;
            color = spriteRend.material.color;
            color.a = FadeLeft;
            spriteRend.material.color = color;

            if (FadeLeft < FadeRate)
            {
                gameObject.SetActive(false);
                isFading = false;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.CompareTag("Player"))
        {
            if (player.isInvincible)
            {
                GotHit();
            }
            else if (player.HurtInvincibleTimeLeft <= 0)
            {
                player.GotHit();
            }
        }
        else if(col.gameObject.CompareTag("Left_Shredder"))
        {
            // Disables the object two levels up, so the trap needs both a parent and a
            // grandparent.
            transform.parent.transform.parent.gameObject.SetActive(false);
        }
    }

    public override void GotHit()
    {
        gameSoundManager.Play("bulletExplodes");
        levelManager.IncreaseScore(ScoreValue, gameObject.transform.position);
        boxCol.enabled = false;
        isFading = true;
        FadeLeft = 0.8f;
        anim.speed = 0;
    }

    public override void Unfreeze()
    {
        anim.speed = 1;
        frozen = false;
    }

    public override void Freeze()
    {
        anim.speed = 0;
        frozen = true;
    }
}
