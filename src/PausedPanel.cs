/*
 * Two callbacks: one sets the level manager's pauseCompleted flag, the other deactivates this
 * panel's GameObject.
 */
using UnityEngine;

public class PausedPanel : MonoBehaviour
{
    public LevelManager levelMan;
    void Awake()
    {
        levelMan = FindObjectOfType<LevelManager>();
    }
    public void SetPausedCompleted()
    {
        levelMan.pauseCompleted = true;
    }

    public void FadeOoutComplete()
    {
        gameObject.SetActive(false);
    }
}
