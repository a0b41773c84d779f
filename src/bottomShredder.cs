using UnityEngine;

public class bottomShredder : MonoBehaviour
{
    public Monster monster;

    // When the shredder touches the Monster,
    void OnTriggerEnter2D(Collider2D col)
    {
        // Find Monster component in its children.
        monster = col.gameObject.GetComponentInChildren<Monster>();

        // If the monster has Monster component,
        if(monster)
        {
            // Disable it. (Not recycle.)
            monster.Disable();
        }
    }
}
