/*
 * Gives the owner's rigidbody extra mass for a limited time and blasts tagged bodies it collides
 * with until a countdown runs out. Init adds ExtraMass and Remove subtracts the same amount, so
 * the two calls must stay paired to restore the original mass. Update counts Lifetime down in
 * seconds and removes the powerup at zero, and the _hasBeenRemoved flag then stops both the
 * countdown and collision handling.
 */
using System.Collections.Generic;
using UnityEngine;

public class InvincibilityPowerup : Powerup
{
    public float Lifetime;
    public float ExtraMass = 2000f;
    public GameObject LightningLine;
    private bool _hasBeenRemoved;
    
    public void Update()
    {
        if (_hasBeenRemoved)
        {
            return;
        }
        
        Lifetime -= Time.deltaTime;

        // With a Lifetime of 5, about 300 frames pass at 60 fps before Remove runs; a Lifetime of
        // zero or less removes it on the first Update.
        if (Lifetime <= 0)
        {
            Remove();
        }
    }

    public override void UpdateInput(bool state)
    {
    }

    public override void Init(Transform owner)
    {
        base.Init(owner);
        if (ParentRigidbody != null)
        {
            ParentRigidbody.mass += ExtraMass;
        }
    }

    public override bool ProcessCollision(Collision collision)
    {
        if (_hasBeenRemoved)
        {
            return true;
        }
        
        Rigidbody rigidBody = collision.collider.attachedRigidbody;
        
        if (rigidBody == null)
        {
            return true;
        }

        Vector3 contactPoint;
        if (rigidBody.CompareTag("Person") || rigidBody.CompareTag("Vehicle") || rigidBody.CompareTag("Mech") || rigidBody.CompareTag("Object"))
        {
            var objectInteraction = rigidBody.GetComponent<IObjectInteraction>();
            // Bodies without an IObjectInteraction component skip the blast but still get the
            // lightning effect and the false result.
            objectInteraction?.Exploded(rigidBody, 10000f, transform.position, 50f, 0.5f, OwningPlayer);
            
            contactPoint = CollisionUtility.AverageContactPoint(collision.contacts);
            Instantiate(LightningLine, contactPoint, Quaternion.identity).GetComponent<DynamicLightningLine>().Init(rigidBody.transform);
            return false;
        }

        return true;
    }

    public override void Remove()
    {
        if (ParentRigidbody != null)
        {
            ParentRigidbody.mass -= ExtraMass;
        }

        _hasBeenRemoved = true;
        base.Remove();
    }
}
