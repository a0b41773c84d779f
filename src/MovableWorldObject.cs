/*
 * Base for world objects, giving empty virtual Freeze, Unfreeze and GotHit hooks to override.
 */
using UnityEngine;

public class MovableWorldObject : MonoBehaviour
{
    public virtual void Freeze()
    {
    }

    public virtual void Unfreeze()
    {
    }

    public virtual void GotHit()
    {
    }
}
