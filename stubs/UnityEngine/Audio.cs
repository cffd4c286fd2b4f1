// Stand-in for UnityEngine's AudioSource and AudioClip, and UnityEngine.Audio's AudioMixer and AudioMixerGroup:
// state only, nothing is heard.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>A blank clip; its length is 0 unless set.</summary>
    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Plays its clip: isPlaying holds from Play until the clip's length has passed in unscaled time.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public AudioMixerGroup outputAudioMixerGroup;
        public float volume = 1f;
        public float pitch = 1f;
        [System.NonSerialized] private bool _playing;
        [System.NonSerialized] private bool _paused;
        [System.NonSerialized] private float _endTime;
        [System.NonSerialized] private float _remaining;

        public bool isPlaying
        {
            get { return _playing && !_paused && Time.unscaledTime < _endTime; }
        }

        public void Play()
        {
            _paused = false;
            _playing = clip != null;
            if (_playing) _endTime = Time.unscaledTime + clip.length;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            _paused = true;
            _remaining = _endTime - Time.unscaledTime;
        }

        public void UnPause()
        {
            if (!_paused) return;
            _paused = false;
            _endTime = Time.unscaledTime + _remaining;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer asset keeping its exposed parameters as they are set.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _exposed = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _exposed[name] = value;
            return true;
        }

        /// <summary>Whether the parameter has been set; value is 0 when not.</summary>
        public bool GetFloat(string name, out float value)
        {
            return _exposed.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
