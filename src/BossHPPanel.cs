/*
 * Stores the Animator from this same object in a public field during Awake.
 */
using UnityEngine;

public class BossHPPanel : MonoBehaviour
{
    public Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void Update()
    {

    }
}
