/*
 * Plays the assigned AudioSource from a public method with no arguments, which other components or
 * events can call.
 */
using UnityEngine;

public class PlayAnimationAudio : MonoBehaviour
{
    public AudioSource audioSource;

    public void PlayAudio()
    {
        audioSource.Play();
    }
}
