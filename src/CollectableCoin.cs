/*
 * A floating coin that counts itself into LevelManager.coinsThisLevel on wake-up and creates its
 * own inactive glitter effect at spawnPos. Touching the player adds one coin and CoinScoreValue to
 * the level, shows the glitter, plays a sound and deactivates the coin. A Left_Shredder hit
 * deactivates it with no reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectableCoin : MovableWorldObject
{
    public LevelManager levelManager;
    public Animator anim;
    public GameObject coin_glitter;
    GameObject glitter;
    public Transform spawnPos;
    public int CoinScoreValue;
    public GameSoundManager gameSoundManager;

    // Use this for initialization
    void Awake () {

        anim = GetComponent<Animator>();
        levelManager = FindObjectOfType<LevelManager>();
        gameSoundManager = FindObjectOfType<GameSoundManager>();

        // The coin is counted in Awake, so a coin that is deactivated and re-enabled is not
        // counted twice.
        LevelManager.coinsThisLevel++;
        glitter = Instantiate(coin_glitter, transform.position, transform.rotation);

        glitter.transform.position = spawnPos.transform.position;

        glitter.SetActive(false);
	}

    void OnEnable()
    {
        // Outside InGame the animator keeps its previous speed, such as the 0 left by Freeze.
        if(levelManager.gameState == LevelManager.GameStates.InGame)
        {
            anim.speed = 1;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            levelManager.IncreaseCoin(1);
            glitter.SetActive(true);
            levelManager.IncreaseScore(CoinScoreValue);
            gameSoundManager.Play("floatingCoinCollected");
            transform.gameObject.SetActive(false);
        }

        else if (col.gameObject.CompareTag("Left_Shredder"))
        {
            transform.gameObject.SetActive(false);
        }
    }

    public override void Freeze()
    {
        anim.speed = 0;
    }

    public override void Unfreeze()
    {
        anim.speed = 1;
    }
}
