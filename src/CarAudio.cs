/*
 * Holds one car's audio sources, clips and tuning values, plus state such as the last collision
 * and honking. On Start it registers with CarAudioSystem, passing the car's Rigidbody and
 * CarStats, and it deregisters on destroy. It plays no sound itself.
 */
using UnityEngine;
using UnityEngine.Serialization;
 
public class CarAudio : MonoBehaviour
{
    private InputState _inputState;
    public AudioSource engineAudio;
    public AudioSource tireAudio;
    public AudioSource crashAudio;
    public AudioSource HonkAudio;
    public AudioClip[] crashClip;

    public float minAudioTriggerTime = 0.3f;
    public float timeLastHit = 0;

    public float pitchControl;
    public float maxPitch = 1f;
    public float minPitch = 0.15f;

    public float maxVolume = 1f;
    public float minVolume = 0.25f;
    
    public float accelerateSpeed = 1f; 
    public float decelerateSpeed = 2f; 
    public float minSpeedDifference = 0.2f; 

    public float speedLast;
    public bool accelerating = false;

    public Collision queuedCollision;
    public bool isHonking = false;
    
    private CarAudioSystemStruct _carAudioSystemStruct;
    
    private void Start()
    {
        _carAudioSystemStruct = new CarAudioSystemStruct(this, GetComponent<Rigidbody>(), GetComponent<CarStats>());
        Singleton<CarAudioSystem>.Instance.RegisterCarAudioComponent(_carAudioSystemStruct);
    }

    private void OnDestroy()
    {
        // Deregisters the same struct instance that Start registered.
        Singleton<CarAudioSystem>.Instance.DeregisterCarAudioComponent(_carAudioSystemStruct);
    }
    
    [Header("Tire Settings")]
    public float slowSkidPitch = 0.5f;
    public float fastSkidPitch = 1f;

    private void OnCollisionEnter(Collision collision)
    {
        // Only the latest collision is kept. A second contact arriving before the stored one is
        // taken replaces it.
        queuedCollision = collision;
    }
}
