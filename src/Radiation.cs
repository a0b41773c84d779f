/*
 * Spins the object around Z at 80 degrees per second, with the sign set by isRight.
 */
using UnityEngine;

public class Radiation : MonoBehaviour
{
    public bool isRight;
    void Update()
    {
        if (isRight==true)
        {
            transform.Rotate(0f, 0f, 80f * Time.deltaTime);
        }
        else
        {
            transform.Rotate(0f, 0f, -80f * Time.deltaTime);
        }
    }
}
