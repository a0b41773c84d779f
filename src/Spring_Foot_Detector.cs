using UnityEngine;

/// <summary>
/// Trigger on a child of a SpringJumper. It starts the spring animation and tracks whether the
/// player's foot is still on it.
/// </summary>
public class Spring_Foot_Detector : MonoBehaviour
{
    public Animator parentAnimator;
    public SpringJumper parent;

    public float inactiveTime;
    public PlayerController player;

    void Awake()
    {
        parentAnimator = GetComponentInParent<Animator>();
        parent = transform.parent.GetComponent<SpringJumper>();
        player = FindObjectOfType<PlayerController>();
    }

    void Update()
    {
        // Count inactive time if the game is not transition or pause frozen.
        if(inactiveTime > 0 && !player.isTransitionFrozen && !player.isPauseFrozen)
        {
            inactiveTime -= Time.deltaTime;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        // When player leaves the spring, set stepped variable of the parent spring jumper to false.
        if (col.gameObject.CompareTag("Player_Foot"))
        {
            // With stillStepped false, the remaining SpringJumper drop and launch calls do
            // nothing.
            parent.stillStepped = false;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // When player hits the spring,
        if (col.gameObject.CompareTag("Player_Foot"))
        {
            // If time passed for at least 0,5s
            if(inactiveTime <= 0)
            {
                // Trigger the spring animation
                parentAnimator.SetBool("isStepped", true);
                // Set spring jumper's stepped variable to true
                parent.stillStepped = true;
                // Set inactive time 0.5s.
                inactiveTime = 0.5f;
            }
        }
        // When it hits the left shredder,
        else if(col.gameObject.CompareTag("Left_Shredder"))
        {
            // Deactivate the parent spring jumper
            transform.parent.gameObject.SetActive(false);
        }
    }
}
