/*
 * Checks the player's x position each frame to lock the camera and to report reaching the flag.
 * Once the player is past fixCameraPos, the level manager's cameraMovable flag is cleared. When
 * the player reaches or passes the flag's own x, ReachedWinningFlag is called, and reached keeps
 * it from being called again. Freeze and Unfreeze stop and resume the animation and store that
 * state in frozen.
 */
using UnityEngine;

public class WinningFlag : MonoBehaviour
{
    [Header("Objects & Components")]
    public LevelManager levelManager;
    public PlayerController player;
    public Animator anim;

    [Header("States and Parameters")]
    public bool reached;
    public bool frozen;

    [Header("Transforms and Positions")]
    public Transform fixCameraPos;
    public Transform playerTransform;

    void Awake()
    {
        levelManager = FindObjectOfType<LevelManager>();
        player = FindObjectOfType<PlayerController>();
        anim = GetComponent<Animator>();
        playerTransform = player.transform;
    }

    /// <summary>
    /// cameraMovable is set to false on every frame while the player stays past the point, not only
    /// once.
    /// </summary>
    void Update()
    {
        // When player passes the fixCameraPos, 
        if(playerTransform.position.x > fixCameraPos.position.x)
        {
            // Make camera immovable.
            levelManager.cameraMovable = false;
        }

        // When player reaches winning flag,
        if (playerTransform.position.x >= transform.position.x && !reached)
        {
            // Level manager is informed of the event.
            levelManager.ReachedWinningFlag();
            // Set reached true.
            reached = true;
        }
    }

    public void Freeze()
    {
        anim.speed = 0f;
        frozen = true;
    }

    public void Unfreeze()
    {
        anim.speed = 1f;
        frozen = false;
    }
}
