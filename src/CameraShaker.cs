/*
 * Sends one CameraShakeEvent with CameraShakeAmount when the object wakes.
 */
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    public float CameraShakeAmount = 0;

    void Awake()
    {
        Singleton<EventManager>.Instance.Broadcast(new CameraShakeEvent(CameraShakeAmount));
    }
}
