/*
 * On Start, moves the Rigidbody's centre of mass: it either sets it to CenterOfMassAdjustment or
 * adds that value to the current one. In the editor it draws a black cube at the result.
 */
using UnityEngine;

public class CenterOfMass : MonoBehaviour
{
    public Vector3 CenterOfMassAdjustment;
    public bool SetAbsolute;

    private Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        if (SetAbsolute)
        {
            rb.centerOfMass = CenterOfMassAdjustment;
        }
        else
        {
            // Relative mode adds to whatever centre of mass the Rigidbody has at Start.
            rb.centerOfMass = rb.centerOfMass + CenterOfMassAdjustment;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.black;
        if (rb == null) rb = GetComponent<Rigidbody>();
        
        Gizmos.DrawCube(transform.TransformPoint(rb.centerOfMass), Vector3.one*0.4f);
    }
}
