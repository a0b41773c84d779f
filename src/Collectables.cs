/*
 * Base type whose empty virtual Freeze and Unfreeze hooks subclasses may override.
 */
using UnityEngine;

public class Collectables : MonoBehaviour
{
    
    public virtual void Freeze()
    {
    }

    public virtual void Unfreeze()
    {
    }
}
