/*
 * Moves a row of background tiles with the camera, by ParallaxSpeed times the camera's horizontal
 * movement. Whenever the camera comes within viewZone of the rightmost tile, it moves the leftmost
 * tile to the right end, so the background never runs out to the right.
 */
using UnityEngine;

public class ScrollingBackground : MonoBehaviour
{
    public float backgroundLength;
    public float ParallaxSpeed;
    Transform CameraTransform;
    Transform[] BackgroundTransforms;
    int leftIndex;
    int rightIndex;
    float lastCameraX;
    float deltaX;
    float viewZone = 10f;
    void Start()
    {
        CameraTransform = Camera.main.transform;
        BackgroundTransforms = new Transform[transform.childCount];
        for (int r = 0; r < transform.childCount; r++)
        {
            BackgroundTransforms[r] = transform.GetChild(r);
        }
        leftIndex = 0;
        rightIndex = BackgroundTransforms.Length - 1;
        lastCameraX = CameraTransform.position.x;
    }

    void LateUpdate()
    {
        deltaX = CameraTransform.position.x - lastCameraX;
        // With ParallaxSpeed 0.5, a camera step of 2 units moves the background 1 unit, so it
        // appears to drift back at half speed.
        transform.position += Vector3.right * (deltaX * ParallaxSpeed);
        lastCameraX = CameraTransform.position.x;
        if (CameraTransform.position.x > BackgroundTransforms[rightIndex].transform.position.x - viewZone)
        {
            Scroll();
        }
    }

    void Scroll()
    {
        BackgroundTransforms[leftIndex].position = new Vector3(BackgroundTransforms[rightIndex].position.x + backgroundLength, BackgroundTransforms[leftIndex].position.y);
        rightIndex = leftIndex;
        leftIndex++;

        if (leftIndex == BackgroundTransforms.Length)
        {
            leftIndex = 0;
        }
    }

}
