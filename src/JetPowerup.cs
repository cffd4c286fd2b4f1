/*
 * Pushes the owner's car forward while input is held, for a total of ThrustDuration seconds of
 * burn, and pushes and burns whatever sits in the exhaust plume. UpdateInput only records whether
 * thrust is wanted and fuel remains. FixedUpdate applies the forces, starts and stops the exhaust
 * particles and audio, and calls Remove once spent time passes the duration. Init must run first,
 * because it caches the CarStats and the exhaust transform that FixedUpdate reads.
 */
using UnityEngine;

public class JetPowerup : Powerup
{
    public ParticleSystem Exhaust;

    public float ThrustWindForce = 100f;
    public float ThrustForce = 100f;
    public float DownwardForce = 10f;
    public float ThrustDuration = 4f;
    private bool _thrustOn;
    private float _thrustSpent;
    private Transform _thrustTransform;
    private CarStats _carStats;

    [Header("Audio")]
    public AudioSource thrustAudio;

    public override void Init(Transform owner)
    {
        base.Init(owner);
        PowerupAi = new ForwardTargetingAi(.95f);
        _carStats = owner.GetComponent<CarStats>();
        _thrustTransform = Exhaust.transform;
    }

    public override void UpdateInput(bool state)
    {
        // Fuel is counted in physics time: with ThrustDuration 4 and a 0.02 s fixed step, about
        // 200 held steps use it up.
        _thrustOn = state && _thrustSpent < ThrustDuration;
    }

    private void FixedUpdate()
    {
        if (IsBeingRemoved)
        {
            _thrustOn = false;
        }
        if (_thrustOn)
        {
            if (!Exhaust.isPlaying)
            {
                Exhaust.Play(true);
                thrustAudio.Play();
            }

            ParentRigidbody.AddRelativeForce(Vector3.forward * ThrustForce, ForceMode.Acceleration);
            // Downforce is added only while at least one wheel touches the ground.
            if (_carStats.FrontLeftWheelGrounded || _carStats.FrontRightWheelGrounded ||
                _carStats.BackLeftWheelGrounded || _carStats.BackRightWheelGrounded)
            {
                ParentRigidbody.AddRelativeForce(Vector3.down * DownwardForce, ForceMode.Acceleration);
            }

            _thrustSpent += Time.fixedDeltaTime;

            var ray = new Ray(_thrustTransform.position, _thrustTransform.forward);
            // Sweeps a sphere of radius 2 for 20 units along the exhaust's forward axis; the
            // owner's own body is skipped below.
            var hits = Physics.SphereCastAll(ray, 2, 20);
            foreach (var hit in hits)
            {
                if (hit.rigidbody == null || hit.rigidbody == ParentRigidbody)
                {
                    continue;
                }

                hit.rigidbody.AddForceAtPosition(ThrustWindForce * _thrustTransform.forward, hit.point,
                    ForceMode.Force);

                if (hit.rigidbody.CompareTag("Person"))
                {
                    var objectInteraction = hit.rigidbody.GetComponent<IObjectInteraction>();
                    objectInteraction?.Burned(2f);
                }
            }
        }
        else if (Exhaust.isPlaying)
        {
            Exhaust.Stop(true);
            thrustAudio.Stop();
        }

        if (_thrustSpent > ThrustDuration)
        {
            _thrustOn = false;
            Remove();
        }
    }

    private void JetThrustSFX()
    {
        thrustAudio.Play();
    }
}
