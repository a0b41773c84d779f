/*
 * Base for obstacles that score and vanish when hit; Freeze and Unfreeze only flip the frozen
 * flag.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public Animator anim;
    public LevelManager levelManager;

    public bool Killable;
    public bool frozen;

    public int ScoreValue;

    // Start is called before the first frame update
    void Start()
    {
        levelManager = FindObjectOfType<LevelManager>();
        anim = GetComponent<Animator>();        
    }

    public virtual void GotHit()
    {
        // Relies on Start having cached levelManager; scores at the obstacle's own position, then
        // deactivates it.
        levelManager.IncreaseScore(ScoreValue, gameObject.transform.position);
        gameObject.SetActive(false);
    }

    public virtual void Freeze()
    {
        frozen = true;
    }

    public virtual void Unfreeze()
    {
        frozen = false;
    }
}
