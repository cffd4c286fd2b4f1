/*
 * Trigger that catches one rigidbody at a time. It ties the body to the grinder rigidbody with a
 * stiff SpringJoint, slows the spin animation and pauses its audio. After a delay based on the
 * body's mass, it destroys the caught root object through its Destroyable. If the joint breaks, or
 * the caught collider is moved to layer 14, the grinder lets go early and is ready for a new
 * object.
 */
using UnityEngine;

public class DeathColliderGrinder : MonoBehaviour
{
    public Animator GrinderAnimator;
    public Rigidbody GrinderRigidbody;
    public AudioSource GrinderAudio;
    
    private bool _hasCaughtSomething = false;
    private float _grindingTimeout;
    
    private readonly int _spinSpeedHash = Animator.StringToHash("SpinSpeed");

    private GameObject _trappedObject;
    private GameObject _trappedCollider;
    private SpringJoint _springJoint;

    private const int PhasedOutLayer = 14;

    // Update is called once per frame
    void Update()
    {
        //Countdown our grinding timeout
        if (_grindingTimeout > 0)
        {
            // This countdown keeps running after a release, but once _hasCaughtSomething is false
            // it no longer destroys anything.
            _grindingTimeout -= Time.deltaTime;
        }

        //If timeout done and we're grinding, then destroy the trapped object, unpause the animation, and setup this grinder to accept a new object.
        if (_grindingTimeout <= 0 && _hasCaughtSomething)
        {
            DestroyTrappedObject();
            GrinderAnimator.SetFloat(_spinSpeedHash, 1.0f);
            _hasCaughtSomething = false;
            
            if (GrinderAudio != null)
                GrinderAudio.UnPause();
        }

        if (_trappedCollider == null)
        {
            return;
        }
        
        //If we're missing our spring joint and have caught something, or the trapped object has phased
        if ((_springJoint == null && _hasCaughtSomething) || _trappedCollider.layer == PhasedOutLayer)
        {
            //Remove both the joint. Reset grinder state,  
            if(_springJoint != null)
                Destroy(_springJoint);
            
            _hasCaughtSomething = false;
            GrinderAnimator.SetFloat(_spinSpeedHash, 1.0f);
            // Clearing the object means DestroyTrappedObject returns early if it is ever reached.
            _trappedObject = null;
            
            if (GrinderAudio != null)
                GrinderAudio.UnPause();
        }
    }

    private void DestroyTrappedObject()
    {
        if (_trappedObject == null)
        {
            return;
        }
        
        if (_springJoint != null)
        {
            Destroy(_springJoint);
        }

        Destroyable destroyable = _trappedObject.GetComponent<Destroyable>();
        if (destroyable != null)
        {
            destroyable.SpawnEffectAndDestroySelf(true);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (_hasCaughtSomething)
        {
            return;
        }

        // The root object is what gets destroyed, while the joint is added to the object that
        // holds the rigidbody.
        GameObject rootObject = other.transform.root.gameObject;

        // Colliders without a rigidbody, and the grinder's own body, are ignored.
        if (other.attachedRigidbody == null || GrinderRigidbody == other.attachedRigidbody)
        {
            return;
        }

        _trappedCollider = other.gameObject;
        
        Rigidbody rb = other.attachedRigidbody;

        _springJoint = rb.gameObject.AddComponent<SpringJoint>();

        _springJoint.connectedBody = GrinderRigidbody;
        _springJoint.anchor = rb.transform.up;
        _springJoint.breakForce = 20000000;

        _springJoint.spring = 1000000;
        _springJoint.damper = 10000;

        _trappedObject = rootObject;

        // The delay scales with mass. For example, 1000 kg gives 0.36 s and 2500 kg gives 0.9 s.
        _grindingTimeout = rb.mass * 0.00036f;
        _hasCaughtSomething = true;
        // The spin drops to 2% while grinding and goes back to 1 after a destroy or a release.
        GrinderAnimator.SetFloat(_spinSpeedHash, 0.02f);
        
        if (GrinderAudio != null)
            GrinderAudio.Pause();
    }
}
