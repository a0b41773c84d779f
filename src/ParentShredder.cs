using UnityEngine;

/// <summary>
/// Placed on a child object, so the parent hierarchy is removed when this reaches Left_Shredder.
/// </summary>
public class ParentShredder : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Left_Shredder"))
        {
            transform.parent.gameObject.SetActive(false);
        }
    }

}
