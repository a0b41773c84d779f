/*
 * Pauses and resumes this object's animation by setting its Animator speed to 0 or 1.
 */
using UnityEngine;

public class GameUIIcons : MonoBehaviour
{
    public Animator anim;

    public void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public void Freeze()
    {
        anim.speed = 0f;
    }

    public void Unfreeze()
    {
        anim.speed = 1f;
    }
}
