/*
 * Plays its AudioSource once on Awake, with the set pitch moved by a random amount within plus or
 * minus randomPitchRange.
 */
using UnityEngine;

public class DriverDeathAudio : MonoBehaviour
{
    private AudioSource _audioSource;

    public float randomPitchRange = 0.2f;
    void Awake()
    {
        _audioSource = GetComponent<AudioSource>();

        _audioSource.pitch = _audioSource.pitch + Random.Range(-randomPitchRange, randomPitchRange);
        
        _audioSource.Play();
    }
}
