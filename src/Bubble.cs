using UnityEngine;

/// <summary>
/// Decorative bubble that rises and loops back below the view after passing y 13.
/// </summary>
public class Bubble : MovableWorldObject
{
    //~~movement
    public bool isMoving;
    public float moveSpeed;

    //~~color and texture
    public SpriteRenderer spriteRend;
    public Color color;
    public float startingAlpha;
    public float alphaFadeRate = 0.05f;

    //~~starting random variable values for each bubble
    public float startingX;
    public float startingY;
    public float bSize;


    void Awake()
    {
        //~~initializing starting variables to random values for each bubble object created
        moveSpeed = Random.Range(1f, 2.5f);
        startingAlpha = Random.Range(0.6f, 1f);
        startingX = Random.Range(-2f, 2f);
        startingY = Random.Range(-1f, 0.5f);
        bSize = Random.Range(0.75f, 1f);

        //~~initializing starting position and size of each bubble
        transform.position = new Vector2(transform.position.x + startingX, transform.position.y + startingY);
        transform.localScale = new Vector2(bSize, bSize);

        //~~initializing the color/texture of each bubble
        spriteRend = GetComponent<SpriteRenderer>();
        // Reading Renderer.material gives this renderer its own material copy, so alpha only
        // changes this bubble.
        color = spriteRend.material.color;
        color.a = startingAlpha;
        spriteRend.material.color = color;
    }

    void OnEnable()
    {
        isMoving = true;
    }

    void Update()
    {
        //~~move the bubble upwards
        if(isMoving)
        {
            transform.position = new Vector2(transform.position.x, transform.position.y + moveSpeed * Time.deltaTime);

            //~~resetting the bubble back down once it is out of camera's view
            if(transform.position.y > 13)
            {
                // y restarts between -9 and -6. x shifts up to 3 either way on every loop, so
                // bubbles drift sideways over time.
                transform.position = new Vector2(transform.position.x + Random.Range(-3f, 3f), Random.Range(-6f, -9f));
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.CompareTag("Left_Shredder"))
        {
            gameObject.SetActive(false);
        }
    }

    public override void Freeze()
    {
        // Freeze only halts movement. The position is kept.
        isMoving = false;
    }

    public override void Unfreeze()
    {
        isMoving = true;
    }

}
