/*
 * A knockable reward box where each valid player touch reveals a hidden box, triggers a jump
 * animation and pays out by rewardtype. Coin boxes pay up to knocksLeft coins from a pool of
 * flying coins and start an expiry countdown on the first knock. Food boxes spawn one
 * TransformFood or InvincibleFood instance and exhaust at once. Animation runs on the parent's
 * animator, and a Left_Shredder hit deactivates the grandparent. Freeze pauses that animator and
 * disables the collider.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RewardBox : MovableWorldObject
{
    //~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
    //~~~Box animation parameter hashes
    public int isActive_hash = Animator.StringToHash("isActive");
    /// <summary>
    /// The state names selected by appearance are played directly in OnEnable; the others drive
    /// animator bools.
    /// </summary>
    public int isJump_hash = Animator.StringToHash("isJump");
    public int isExhausted_hash = Animator.StringToHash("isExhausted");
    public int rewardbox_A_active = Animator.StringToHash("rewardbox_A_active");
    public int rewardbox_hidden_green = Animator.StringToHash("rewardbox_hidden_green");
    public int rewardbox_hidden_desert = Animator.StringToHash("rewardbox_hidden_desert");
    public int rewardbox_hidden_castle = Animator.StringToHash("rewardbox_hidden_castle");
    public int rewardbox_hidden_underground = Animator.StringToHash("rewardbox_hidden_underground");
    public int rewardbox_hidden_winter = Animator.StringToHash("rewardbox_hidden_winter");
    

    //~~~~~~~~~~~
    //~~Stuffs
    [Header("Appearance: 0-default;1-castle; 2 underworld;10-hidden green;11-hidden desert;12-hidden castle; 13-hidden underworld; 14 - hidden ice")]
    public int appearance;

    [Header("Different Objects and Components")]
    public PlayerController player;    
    public Rigidbody2D playerRb2D;
    public Animator parentAnim;
    public CircleCollider2D circleCol;
    public BoxCollider2D boxCol;
    public LevelManager levelMan;
    public Transform spawnPoint;
    public GameSoundManager gameSoundManager;
    public GameObject grandparent;

    //~~~~~~~~
    //~~Expiry
    [Header("Expiry")]
    public bool isHidden;
    public int knocksLeft;
    public float ExpiryDuration;
    public float secondsFromExpiry;
    public bool expiryRunning;
    public bool expired;
    
    //~~~~~~~~
    //~~Reward
    [Header("Reward")]
    public int flyingCoinsCount = 3;
    public GameObject flyingCoin;
    public List<GameObject> flyingCoins;
    public GameObject transformFood;
    public GameObject invincibleFood;
    
    /// <summary>
    /// The enum is backed by a byte and starts at 1, and the payout switch has no case for 0, so a
    /// field left at 0 pays nothing on a knock.
    /// </summary>
    public enum RewardType : byte
    {
        Coin = 1,
        TransformFood = 2,
        Invincible = 3
    }

    public RewardType rewardtype;
    public int CoinScoreValue;





    void Awake()
    {
        parentAnim = GetComponentInParent<Animator>();
        player = FindObjectOfType<PlayerController>();
        boxCol = GetComponent<BoxCollider2D>();
        gameSoundManager = FindObjectOfType<GameSoundManager>();
        // The box must sit at least two levels deep. The shredder deactivates this ancestor so the
        // whole box hierarchy goes.
        grandparent = gameObject.transform.parent.transform.parent.gameObject;
        levelMan = FindObjectOfType<LevelManager>();

        if (rewardtype == RewardType.Coin)
        {
            // A coin box adds its whole knock budget once, whether or not all of it is later paid
            // out. For example, knocksLeft 5 adds 5 to coinsThisLevel.
            LevelManager.coinsThisLevel += knocksLeft;
        }        

        flyingCoins = new List<GameObject>();

        // The pool of flyingCoinsCount coins is reused across knocks; its size does not cap the
        // number of knocks.
        for (int i = 0; i < flyingCoinsCount; i++)
        {
            GameObject tmp = Instantiate(flyingCoin);
            tmp.SetActive(false);
            flyingCoins.Add(tmp);
        }
    }

    /// <summary>
    /// knocksLeft, expired and the expiry timer are not reset here, so an exhausted box stays
    /// exhausted if re-enabled.
    /// </summary>
    void OnEnable()
    {
        boxCol.enabled = true;
        parentAnim.speed = 1;

        // Values 0 and 1 both show the active box, and 10 to 14 play a hidden variant and clear
        // isActive until the first knock. Any other value plays nothing and leaves isHidden as it
        // was.
        switch (appearance)
        {
            case 0:
                parentAnim.Play(rewardbox_A_active);
                isHidden = false;
                break;
            case 1:
                parentAnim.Play(rewardbox_A_active);
                isHidden = false;
                break;
            case 10:
                isHidden = true;
                parentAnim.Play(rewardbox_hidden_green);
                parentAnim.SetBool(isActive_hash, false);                
                break;
            case 11:
                isHidden = true;
                parentAnim.Play(rewardbox_hidden_desert);
                parentAnim.SetBool(isActive_hash, false);               
                break;
            case 12:
                isHidden = true;
                parentAnim.Play(rewardbox_hidden_castle);
                parentAnim.SetBool(isActive_hash, false);
                break;
            case 13:
                isHidden = true;
                parentAnim.Play(rewardbox_hidden_underground);
                parentAnim.SetBool(isActive_hash, false);
                break;
            case 14:
                isHidden = true;
                parentAnim.Play(rewardbox_hidden_winter);
                parentAnim.SetBool(isActive_hash, false);
                break;
        }

        parentAnim.speed = 1;
    }

    public override void Freeze()
    {
        parentAnim.speed = 0;
        // With the collider off, no knock can register while frozen.
        boxCol.enabled = false;
    }

    public override void Unfreeze()
    {
        parentAnim.speed = 1;
        boxCol.enabled = true;
    }

    void Update()
    {
        // Counts down only while a timer is running and above zero, during InGame, and when the
        // player is not transition-frozen. It may end slightly below zero.
        if (expiryRunning && secondsFromExpiry > 0 && levelMan.gameState == LevelManager.GameStates.InGame && !player.isTransitionFrozen)
        {
            secondsFromExpiry = secondsFromExpiry - Time.deltaTime;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.CompareTag("Left_Shredder"))
        {
            grandparent.SetActive(false);
        }

        else if (col.gameObject.CompareTag("Player") && player.CannotKnockBlockTimeLeft <= 0 && !expired)
        {
            // The player's cooldown is refilled from CannotKnockBlockDuration, so further touches
            // are ignored until the player's value is back at zero or below.
            player.CannotKnockBlockTimeLeft = player.CannotKnockBlockDuration;

            // A hidden box is revealed by the first valid knock, whatever its reward.
            if(isHidden)
            {
                isHidden = false;
                parentAnim.SetBool(isActive_hash, true);
            }

            switch (rewardtype)
            {
                case RewardType.Coin:
                                       
                    if (knocksLeft > 0 && !expired)
                    {
                        // The timer starts on the first coin knock only; expiryRunning is never
                        // cleared, so it is not restarted.
                        if(!expiryRunning)
                        {
                            secondsFromExpiry = ExpiryDuration;
                            expiryRunning = true;
                        }

                        // The first inactive pooled coin is launched. If all are busy, none
                        // appears, but the score and coin below are still counted.
                        for (int i = 0; i < flyingCoins.Count; i++)
                        {
                            if (!flyingCoins[i].activeInHierarchy)
                            {
                                flyingCoins[i].transform.position = spawnPoint.position;
                                flyingCoins[i].SetActive(true);
                                flyingCoins[i].GetComponent<FlyingCoin>().SetDestroyTimeLeft();
                                break;
                            }
                        }

                        parentAnim.SetBool(isJump_hash, true);
                        levelMan.IncreaseScore(CoinScoreValue, gameObject.transform.position);
                        levelMan.IncreaseCoin(1);
                        gameSoundManager.Play("coinEarned");

                        knocksLeft--;

                        // Expiry is checked only when a knock happens, and that knock still pays.
                        // For example, with knocksLeft 5 and ExpiryDuration 3, knocks at 0, 1 and
                        // 2 seconds leave 2. A knock at 4 seconds finds the timer at or below 0,
                        // pays, drops knocksLeft to 1 and then marks the box expired.
                        if(knocksLeft <= 0 || secondsFromExpiry <= 0)
                        {
                            parentAnim.SetBool(isExhausted_hash, true);
                            expired = true;
                        }                        
                    }                    

                    break;
                case RewardType.TransformFood:

                    if(!expired)
                    {
                        parentAnim.SetBool(isJump_hash, true);
                        gameSoundManager.Play("collectableAppears");

                        // Each food knock creates a fresh instance at spawnPoint. Setting
                        // Appearing on the component, found on the root or a child, starts its
                        // rise.
                        GameObject tmp = Instantiate(transformFood, spawnPoint.position, Quaternion.identity);
                        tmp.GetComponentInChildren<TransformFood>().Appearing = true;

                        parentAnim.SetBool(isExhausted_hash, true);
                        expired = true;
                    }

                    break;

                case RewardType.Invincible:

                    if(!expired)
                    {
                        parentAnim.SetBool(isJump_hash, true);
                        gameSoundManager.Play("collectableAppears");

                        // Same flow as the transform food, using the invincible prefab; both food
                        // types exhaust the box after one knock.
                        GameObject tmp = Instantiate(invincibleFood, spawnPoint.position, Quaternion.identity);
                        tmp.GetComponentInChildren<InvincibleFood>().Appearing = true;

                        parentAnim.SetBool(isExhausted_hash, true);
                        expired = true;
                    }                    

                    break;
            }
        }        
    }
}
