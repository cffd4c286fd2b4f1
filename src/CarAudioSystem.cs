/*
 * Drives the engine, tire, crash and honk audio of registered cars on each Tick. Tick copies each
 * active entry's CarAudio, Rigidbody and CarStats into fields that UpdateCarAudio and its helpers
 * read, so those helpers are valid only inside that loop. Engine pitch and volume follow one
 * clamped control value that rises while the car is driven and gaining speed, and falls otherwise.
 * Crash sounds come from a collision queued on the CarAudio and are rate-limited.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarAudioSystem : Singleton<CarAudioSystem>, IGameSystem
{
    private List<CarAudioSystemStruct> _carAudioSystemComponents;

    private CarAudio _carAudio;

    private Rigidbody _rigidbody;

    private CarStats _carStats;

    public void Initialize()
    {
        _carAudioSystemComponents = new List<CarAudioSystemStruct>();
    }

    public void RegisterCarAudioComponent(CarAudioSystemStruct inputStruct)
    {
        _carAudioSystemComponents.Add(inputStruct);
    }

    public void DeregisterCarAudioComponent(CarAudioSystemStruct structToRemove)
    {
        // Removal uses the struct's default field-wise equality, so the struct passed must hold
        // the same three references as the registered one.
        _carAudioSystemComponents.Remove(structToRemove);
    }
    
    public void Tick()
    {
        foreach (CarAudioSystemStruct entry in _carAudioSystemComponents)
        {
            _carAudio = entry.CarAudio;
            if (!_carAudio.gameObject.activeInHierarchy)
            {
                continue;
            }

            _rigidbody = entry.Rigidbody;
            _carStats = entry.CarStats;
            
            UpdateCarAudio();
        }
    }

    private void UpdateCarAudio()
    {
        float speed = _rigidbody.velocity.magnitude;

        // The car counts as accelerating when its speed rose by more than minSpeedDifference since
        // the last tick. For example, speedLast 10, speed 10.5 and minSpeedDifference 0.2 give 0.5
        // > 0.2.
        if (speed - _carAudio.speedLast > _carAudio.minSpeedDifference)
        {
            _carAudio.accelerating = true;
        }

        if (_carStats.IsDrivingForward || _carStats.IsDrivingBackward)
        {
            if (_carAudio.accelerating)
            {
                _carAudio.pitchControl += Time.deltaTime * _carAudio.accelerateSpeed;
            }
            else
            {
                _carAudio.pitchControl -= Time.deltaTime * _carAudio.decelerateSpeed;
            }
        }
        else
        {
            _carAudio.pitchControl -= Time.deltaTime * _carAudio.decelerateSpeed;
        }

        // Clamping keeps the control between 0 and 1, so both Lerps stay between their min and
        // max. For example, a control of 0.5 with minPitch 1 and maxPitch 2 gives a pitch of 1.5.
        _carAudio.pitchControl = Mathf.Clamp01(_carAudio.pitchControl);

        _carAudio.engineAudio.pitch = Mathf.Lerp(_carAudio.minPitch, _carAudio.maxPitch, _carAudio.pitchControl);
        _carAudio.engineAudio.volume = Mathf.Lerp(_carAudio.minVolume, _carAudio.maxVolume, _carAudio.pitchControl);
        
        _carAudio.accelerating = false;
        _carAudio.speedLast = speed;

        if (_carAudio.queuedCollision != null)
        {
            if (Time.time - _carAudio.timeLastHit >= _carAudio.minAudioTriggerTime)
            {
                CrashSfx(_carAudio.queuedCollision.relativeVelocity.sqrMagnitude);
                _carAudio.timeLastHit = Time.time;
            }

            // The queued collision is cleared either way, so a hit within minAudioTriggerTime of
            // the last played crash makes no sound.
            _carAudio.queuedCollision = null;
        }

        HandleHonking();
        TireSfx();
    }
    
    private void TireSfx()
    {
        _carAudio.tireAudio.volume = _carStats.Skidding;
        
        _carAudio.tireAudio.pitch = Mathf.Lerp(_carAudio.slowSkidPitch, _carAudio.fastSkidPitch, _carStats.Skidding);
    }
    
    private void CrashSfx(float sqrCollisionVelocity)
    {
        // Integer Random.Range excludes its upper bound, so the index covers the whole array, and
        // crashClip must not be empty.
        int clipToPlay = Random.Range(0, _carAudio.crashClip.Length);
        
        _carAudio.crashAudio.clip = _carAudio.crashClip[clipToPlay];

        // A relative speed of 4 gives 16 × 0.03 = 0.48, and speeds of about 5.8 and above give
        // full volume.
        _carAudio.crashAudio.volume = Mathf.Clamp01( sqrCollisionVelocity * 0.03f);

        _carAudio.crashAudio.Play();
    }

    private void HandleHonking()
    {
        // Play and Stop are called only when the playing state differs from isHonking, so the clip
        // is not restarted every tick.
        if (_carAudio.isHonking && !_carAudio.HonkAudio.isPlaying)
        {
            _carAudio.HonkAudio.Play();
        }
        else if (!_carAudio.isHonking && _carAudio.HonkAudio.isPlaying)
        {
            _carAudio.HonkAudio.Stop();
        }
    }
}

public struct CarAudioSystemStruct
{
    public CarAudio CarAudio;
    public Rigidbody Rigidbody;
    public CarStats CarStats;

    public CarAudioSystemStruct(CarAudio inputCarAudio, Rigidbody inputRigidbody, CarStats inputCarStats)
    {
        CarAudio = inputCarAudio;
        Rigidbody = inputRigidbody;
        CarStats = inputCarStats;
    }
}
