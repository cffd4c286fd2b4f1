/*
 * Moves the object onto the car each frame and eases its rotation toward the car's heading.
 * damping scales how fast the rotation follows.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform carTransform;
    public float damping = 1;
    
    void Update()
    {
        transform.position = carTransform.position;

        Quaternion targetRotation = Quaternion.LookRotation(carTransform.forward);
        
        targetRotation.x = 0;
        targetRotation.z = 0;
        
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * damping);
    }
}
