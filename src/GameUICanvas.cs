/*
 * Finds the level manager on wake, and ResumeGame passes the call to its GameResumes method.
 */
using UnityEngine;

public class GameUICanvas : MonoBehaviour
{
    public LevelManager levelManager;

    void Awake()
    {
        levelManager = FindObjectOfType<LevelManager>();
    }

    public void ResumeGame()
    {
        levelManager.GameResumes();
    }
}
