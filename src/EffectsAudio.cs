/*
 * EffectsAudioData assets hold clip lists and playback options. EffectsAudio plays them on its own
 * AudioSource. It either picks a random clip, optionally on Awake, with the pitch varied around
 * the value the source had at Awake, or plays a given clip by index.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Audio Data", menuName = "Audio/Effects Audio")]
public class EffectsAudioData : ScriptableObject
{
    public bool PlayOnAwake;
    public float RandomPitchRange;
    public AudioClip[] Clip;
}

public class EffectsAudio : MonoBehaviour
{
    public EffectsAudioData Audio;

    private AudioSource _audioSource;

    private float _startPitch;
    
    void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        _startPitch = _audioSource.pitch;
        
        if (Audio.PlayOnAwake)
        {
            PlayRandomClip();
        }
    }

    public void PlayRandomClip()
    {
        if (Audio.RandomPitchRange != 0)
        {
            _audioSource.pitch = _startPitch + Random.Range(-Audio.RandomPitchRange, Audio.RandomPitchRange);
        }
        
        // Integer Random.Range leaves out the upper bound, so any index from 0 to Length−1 can be
        // chosen.
        int index = Random.Range(0, Audio.Clip.Length);
        _audioSource.clip = Audio.Clip[index];
        _audioSource.Play();
    }

    public void PlayClip(int clipIndex)
    {
        _audioSource.clip = Audio.Clip[clipIndex];
        _audioSource.Play();
    }
}
