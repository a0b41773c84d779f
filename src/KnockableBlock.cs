/*
 * Clears the block's isJump animator flag on request and deactivates the block when a
 * Left_Shredder trigger touches it.
 */
using UnityEngine;

public class KnockableBlock : MonoBehaviour
{
    Animator anim;

    public int isJump_hash = Animator.StringToHash("isJump");
    void Awake()
    {
        anim = GetComponent<Animator>();
    }
	
	public void SetIsJumpBool()
	{
        anim.SetBool(isJump_hash, false);
	}
	public void DestroyIt()
	{
		// Deactivates the parent, hiding the whole block rather than this child.
		transform.parent.gameObject.SetActive(false);
	}
	
    public void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Left_Shredder"))
        {
            DestroyIt();
        }
    }
}
