/*
 * Plays a sound when Activate is set. If the first source is still playing it uses the second, so
 * two sounds can overlap. Further triggers are ignored for one second. Activate is cleared on any
 * frame it is seen, even when the trigger is ignored.
 */
using UnityEngine;

public class FurnaceAudio : MonoBehaviour
{
    public AudioSource AudioSource1;
    public AudioSource AudioSource2;

    public bool Activate;
    private bool _timeRestricted;
    private float _timer = 0f;

    // Update is called once per frame
    void Update()
    {
        if (Activate)
        {
            if (!_timeRestricted)
            {
                if (AudioSource1.isPlaying)
                {
                    AudioSource2.Play();
                }
                else
                {
                    AudioSource1.Play();
                }

                _timeRestricted = true;
            }
            
            Activate = false;
        }

        if (_timeRestricted)
        {
            _timer += Time.deltaTime;
            if (_timer >= 1f)
            {
                _timeRestricted = false;
                _timer = 0f;
            }
        }
    }
}
