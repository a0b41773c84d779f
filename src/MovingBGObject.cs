/*
 * Background object whose animation runs on enable and pauses or resumes through the animator
 * speed in Freeze and Unfreeze.
 */
using UnityEngine;

public class MovingBGObject : MovableWorldObject
{
    public Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }
    void OnEnable()
    {
        anim.speed = 1;
    }
    public override void Freeze()
    {
        anim.speed = 0;
    }

    public override void Unfreeze()
    {
        anim.speed = 1;
    }
}
