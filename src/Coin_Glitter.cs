/*
 * Plays a glitter animation that Freeze and Unfreeze pause and resume through the animator speed;
 * DestroyIt deactivates the object so it can be shown again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Coin_Glitter : MovableWorldObject
{
    public Animator anim;

	// Use this for initialization
	void Awake () {

        anim = GetComponent<Animator>();
		
	}

    public void DestroyIt()
    {
        gameObject.SetActive(false);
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
