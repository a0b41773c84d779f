/*
 * Pools shellCount inactive copies of shell at wake-up and fires them from shellSpawnPos on a
 * timer. Update counts ShootGapTimeLeft down while the cannon is neither frozen nor stopped, and
 * calls ShootShell once it drops below zero. ShootShell reactivates the first idle shell and
 * restarts the countdown. Freeze and Unfreeze only toggle the flag that pauses the countdown.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cannon : MovableWorldObject
{
    public int cannonNo;
    public int shellCount = 5;
    public SpriteRenderer spriteRend;
    public Sprite normalSprite;
    public Sprite iceSprite;
    public bool isFrozen;
    public GameObject shell;
    public List<GameObject> shells;
    public GameObject shellPrefab;
    public Transform shellSpawnPos;
    public float ShootGapDuration;
    public float ShootGapTimeLeft;
    public GameSoundManager gameSoundManager;

    public bool stopped = false;
    public Vector2 stopPosition;
    public Vector2 currentPosition;
    public Camera mainCam;

    void Awake()
    {
        stopped = false;
        mainCam = Camera.main;
        // Viewport coordinates: x 0.1 is a tenth of the way across the camera view from its left
        // edge.
        stopPosition = new Vector2 (0.1f, 0f);

        spriteRend = GetComponent<SpriteRenderer>();
        gameSoundManager = FindObjectOfType<GameSoundManager>();

        //~~initialize shells
        shells = new List<GameObject>();

        // The pool size is fixed here, so raising shellCount later adds no shells.
        for (int i = 0; i < shellCount; i++)
        {
            GameObject tmp = Instantiate(shell);
            tmp.SetActive(false);
            shells.Add(tmp);
        }
    }

    void OnEnable()
    {
        isFrozen = false;

        // cannonNo values other than 1 and 2 keep whatever sprite is already set.
        switch (cannonNo)
        {
            case 1:
                spriteRend.sprite = normalSprite;
                break;
            case 2:
                spriteRend.sprite = iceSprite;
                break;
        }
    }

    void Update()
    {
        // stopped latches because only Awake clears it, so once the cannon passes left of that
        // mark its own timer never fires again, even after being re-enabled.
        if(transform.position.x < mainCam.ViewportToWorldPoint(stopPosition).x)
        {
            stopped = true;
        }

        if(!isFrozen && !stopped)
        {
            ShootGapTimeLeft -= Time.deltaTime;

            // The timer is reset only when a shell actually fires. With no free shell, ShootShell
            // runs again every frame, silently, until one frees up.
            if(ShootGapTimeLeft < 0)
            {
                ShootShell();
            }
        }
    }

    public void ShootShell()
    {
        for (int i = 0; i < shells.Count; i++)
        {
            if (!shells[i].activeInHierarchy)
            {
                gameSoundManager.Play("cannon");
                shells[i].transform.position = shellSpawnPos.position;
                shells[i].SetActive(true);
                ShootGapTimeLeft = ShootGapDuration;
                break;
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
}
