using UnityEngine;

/// <summary>
/// Fade-out hides the panel. Fade-in leaves it visible and only sets fadeCompleted on LevelManager.
/// </summary>
public class FadePanel : MonoBehaviour
{
    public LevelManager levelManager;
    void Awake()
    {
        levelManager = FindObjectOfType<LevelManager>();
    }

    // Called when the animation is fade out.
    public void FadeOutComplete()
    {
        gameObject.SetActive(false);
    }

    // Called when the animation is fade in.
    public void FadeInComplete()
    {
        levelManager.fadeCompleted = true;
    }
}
