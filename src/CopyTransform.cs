/*
 * Snaps this object's world position and rotation onto Target on every physics step.
 */
using UnityEngine;

public class CopyTransform : MonoBehaviour
{
    public Transform Target;
    
    private void FixedUpdate()
    {
        transform.position = Target.position;
        transform.rotation = Target.rotation;
    }
}
