/*
 * Holds a car's active and queued powerup state. It registers with the PowerupUserSystem using a
 * struct that bundles this component with the car's PlayerProxy and CarAudio.
 */
using UnityEngine;

public class PowerupUser : MonoBehaviour
{
    public GameObject activePowerupObject;
    public Powerup activePowerup;
    bool _triggerDown;
    public GameObject QueuedPowerup;
    public bool PowerupOverridesCollisions;
    
    PowerupUserSystemStruct _powerupUserSystemStruct;

    void Start()
    {
        _powerupUserSystemStruct = new PowerupUserSystemStruct(this, GetComponent<PlayerProxy>(), GetComponent<CarAudio>());
        Singleton<PowerupUserSystem>.Instance.RegisterPowerupUserComponent(_powerupUserSystemStruct);
    }

    void OnDestroy()
    {
        // The struct stored in Start is passed here so the system can deregister the entry it
        // received.
        Singleton<PowerupUserSystem>.Instance.DeregisterPowerupUserComponent(_powerupUserSystemStruct);
    }
}
