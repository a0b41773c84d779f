/*
 * StopFlashing clears the level manager's HurryUpFlashing flag and then hides this object.
 */
using UnityEngine;

public class HurryUpText : MonoBehaviour
{
    public LevelManager levelMan;

    public void Start()
    {
        levelMan = FindObjectOfType<LevelManager>();
    }

    public void StopFlashing()
    {
        levelMan.HurryUpFlashing = false;
        gameObject.SetActive(false);
    }
}
