/*
 * Hides a target until a collider tagged Activator enters this 2D trigger, then activates it,
 * moves it under the trigger's parent and disables the trigger so it fires once; when
 * isActiveAtStart is set, Start does that handoff instead.
 */
using UnityEngine;

public class ObjectActivationTrigger : MonoBehaviour
{
    public bool isActiveAtStart;
    public GameObject targetObject;
    void Start()
    {
        if (isActiveAtStart==false)
        {
            targetObject.SetActive(false);
        }
        else
        {
            targetObject.transform.parent = transform.parent;
            gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Activator"))
        {
            targetObject.SetActive(true);
            targetObject.transform.parent = transform.parent;
            gameObject.SetActive(false);
        }
    }

    
}
