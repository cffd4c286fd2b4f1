/*
 * Arms a dropped mine over a set number of physics frames, then detonates it a short delay after a
 * qualifying object enters its trigger. Nothing runs until Prime supplies the owning player.
 * FixedUpdate counts frames, lights and blinks the mine, and advances the detonation timer that
 * StartTimedExplosion starts. Explode then pushes or damages every rigidbody in range before
 * destroying the mine.
 */
using System.Collections.Generic;
using UnityEngine;

public class Landmine : MonoBehaviour
{
    public Destroyable Destroyable;
    public MeshRenderer MineLight;
    [ColorUsage(true, true)]public Color GlowColor;
    public Color DarkColor;
    private readonly int _tintColorId = Shader.PropertyToID("_TintColor");

    [Header("Explosion Stuff")]
    public float ExplosionRadius;
    public float ExplosionPower;
    public float ExplosionUpForce;
    public LayerMask ExplodableLayers;

    [Header("Land Mine Settings")]
    public float DelayBeforeExplosion = 1.25f;
    
    private bool _activated;
    private bool _launched;
    private bool _hasExploded;
	
    private bool _landmineTriggered;
    private Collider _collider;
    private Player _owningPlayer;
    private int _framesActive;
    private float _detonationTimer;

    public void Prime(Player owningPlayer)
    {
        _owningPlayer = owningPlayer;
        _launched = true;
        MineLight.material.SetColor(_tintColorId, Color.black);
    }

    private void FixedUpdate()
    {
        if (!_launched)
        {
            return;
        }
        _framesActive++;

        // The blink repeats every 30 frames: frames 0 to 14 of each cycle glow and frames 15 to 29
        // are dark. It stops once the mine is triggered.
        if (!_landmineTriggered && _activated && _framesActive > 90)
        {
            int curFrame = _framesActive % 30;
            MineLight.material.SetColor(_tintColorId, (curFrame < 15) ? GlowColor : DarkColor);
        }

        // A nonzero timer means detonation has started; it then counts seconds until it passes
        // DelayBeforeExplosion, which is 1.25 by default.
        if (_detonationTimer > 0)
        {
            _detonationTimer += Time.deltaTime;
            MineLight.material.SetColor(_tintColorId, GlowColor);
            if (_detonationTimer > DelayBeforeExplosion)
            {
                Explode();
            }
        }
        if (_framesActive > 60 && !_activated)
        {
            _activated = true;
            MineLight.material.SetColor(_tintColorId, GlowColor*2);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (_landmineTriggered)
        {
            return;
        }
        
        var objectTrigger = other.gameObject;

        if (objectTrigger.CompareTag("Vehicle") || objectTrigger.CompareTag("Mech") || objectTrigger.CompareTag("Crate") || objectTrigger.CompareTag("SuperCrate"))
        {
            // The tag alone is not enough: the object's layer bit must be in ExplodableLayers
            // (layer 8 tests bit value 256), and the mine must be past its 60-frame arming window.
            if (_framesActive > 60 && ((1 << objectTrigger.layer) & ExplodableLayers) != 0)
            {
                StartTimedExplosion();
            }
        }
    }
	
    void OnDisable()
    {
        StopAllCoroutines();
    }
	
    public void StartTimedExplosion()
    {
        if (_landmineTriggered)
        {
            return;
        }
        _landmineTriggered = true;
        // Adding one frame's time makes the timer positive, and FixedUpdate reads that as the
        // start signal; before Prime the timer never advances.
        _detonationTimer += Time.deltaTime;
    }

    private void Explode()
    {
        if (_hasExploded)
        {
            return;
        }
        
        _hasExploded = true;
        var position = transform.position;
        var affectedObjects = new List<GameObject>();

        var hitColliders = Physics.OverlapSphere(position, ExplosionRadius, ExplodableLayers);
        foreach (var hit in hitColliders)
        {
            var hitRigidbody = hit.attachedRigidbody;

            // Several colliders can share one rigidbody, so each body is handled only once per
            // blast.
            if (hitRigidbody == null || affectedObjects.Contains(hitRigidbody.gameObject))
            {
                continue;
            }
            
            var otherInteraction = hitRigidbody.GetComponent<IObjectInteraction>();
            if (otherInteraction != null)
            {
                affectedObjects.Add(hitRigidbody.gameObject);
                otherInteraction.Exploded(hitRigidbody, ExplosionPower, position, ExplosionRadius, ExplosionUpForce, _owningPlayer);
                // Besides the explosion, the push cancels three quarters of the body's current
                // velocity and adds ExplosionUpForce straight up.
                otherInteraction.Pushed(hitRigidbody, -hitRigidbody.velocity*0.75f + Vector3.up*ExplosionUpForce, Vector3.zero, _owningPlayer);
            }
            else
            {
                affectedObjects.Add(hitRigidbody.gameObject);
                // Bodies without an IObjectInteraction get a plain explosion impulse at one
                // percent of ExplosionPower.
                hitRigidbody.AddExplosionForce(ExplosionPower * 0.01f, position, ExplosionRadius, ExplosionUpForce, ForceMode.Impulse);
            }
        }
        Destroyable.SpawnEffectAndDestroySelf(true);
    }
}
