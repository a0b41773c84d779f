/*
 * Starts the player's death when a Player-tagged collider enters this 2D trigger; the isDying
 * check stops repeated calls during the death.
 */
using UnityEngine;

public class Player_Killer : MonoBehaviour
{
    public PlayerController player;

    void Start()
    {
        player = FindObjectOfType<PlayerController>();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            if (player.isDying == false)
            {
                player.Starts_Dying();
            }
           
        }
    }
}
