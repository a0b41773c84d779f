/*
 * Marks this object active and keeps that flag in step with its 2D box collider when Pause or
 * unPause turns the collider off or on.
 */
using UnityEngine;

public class Activator : MonoBehaviour
{
    public BoxCollider2D boxCol;
    public bool isActive;


    private void Awake()
    {
        isActive = true;
        boxCol = GetComponent<BoxCollider2D>();
    }

    private void Pause()
    {
        boxCol.enabled = false;
        isActive = false;
    }

    private void unPause()
    {
        boxCol.enabled = true;
        isActive = true;
    }
}
