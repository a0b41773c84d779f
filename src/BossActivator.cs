using UnityEngine;

/// <summary>
/// Starts the boss fight the first time the player passes it. It then deactivates itself, so Update
/// cannot run the setup again.
/// </summary>
public class BossActivator : MonoBehaviour
{
    public GameObject bossGameObject;
    public Boss boss;
    public PlayerController player;
    public LevelManager levelManager;
    public Transform playerTransform;
    public Camera mainCam;

    void Awake()
    {
        player = FindObjectOfType<PlayerController>();
        levelManager = FindObjectOfType<LevelManager>();
        playerTransform = player.transform;
        mainCam = Camera.main;
    }

    void Update()
    {
        // When player is further right than the activator,
        if(playerTransform.position.x > transform.position.x)
        {
            // Camera cannot move anymore.
            levelManager.cameraMovable = false;

            // Boss HP panel active
            boss.HPPanelActive();

            // Boss gameobject is activated.
            bossGameObject.SetActive(true);

            // Set boss's parent as the cloned boss activator's
            bossGameObject.transform.parent = transform.parent;

            // Boss is grown at the right edge of the camera viewpoint.
            bossGameObject.transform.position = new Vector2(mainCam.ViewportToWorldPoint(new Vector3(1, 0, 0)).x + boss.bossHalfSize, bossGameObject.transform.position.y);

            // Boss walls are grown.
            boss.leftmost.transform.position = new Vector2(mainCam.ViewportToWorldPoint(new Vector3(0, 0, 0)).x + boss.bossHalfSize, boss.leftmost.transform.position.y);
            boss.rightmost.transform.position = new Vector2(mainCam.ViewportToWorldPoint(new Vector3(1, 0, 0)).x - boss.bossHalfSize, boss.leftmost.transform.position.y);

            // HP panel is opened.
            boss.HPPanelAnim.SetBool("isFadeIn", true);

            // HurryUpObject stops flashing.
            levelManager.HurryUpFlashing = false;
            levelManager.HurryUpObject.SetActive(false);

            // Stop the time by freezing iconTimeLeft
            levelManager.isTimeFrozen = true;
            levelManager.iconTimeLeft.Freeze();

            // Boss Appeared
            levelManager.bossAppeared = true;

            // cloned boss activator is deactivated.
            gameObject.SetActive(false);
        }
    }
}
