/*
 * Detaches the object from its parent once the cached HingeJoint reads as destroyed or was never
 * present.
 */
using UnityEngine;

public class ReparentOnBreak : MonoBehaviour
{
    HingeJoint _hingeJoint;

    private void Start()
    {
        _hingeJoint = GetComponent<HingeJoint>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_hingeJoint == null)
        {
            transform.parent = null;
        }
    }
}
