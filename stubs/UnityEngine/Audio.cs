// Stand-in for UnityEngine's AudioSource and AudioClip, and UnityEngine.Audio's AudioMixer and AudioMixerGroup:
// state only, nothing is heard.
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>A blank clip; its length is 0 unless set.</summary>
    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Plays its clip: isPlaying holds from Play until the clip's length has passed in unscaled time, or until Stop
    /// for a looping source. A source set to play on awake plays whenever it is enabled, and stops when disabled.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public AudioMixerGroup outputAudioMixerGroup;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake;
        [System.NonSerialized] private bool _playing;
        [System.NonSerialized] private bool _paused;
        [System.NonSerialized] private float _endTime;
        [System.NonSerialized] private float _remaining;

        public bool isPlaying
        {
            get { return _playing && !_paused && (loop || Time.unscaledTime < _endTime); }
        }

        private void OnEnable()
        {
            if (playOnAwake) Play();
        }

        private void OnDisable()
        {
            Stop();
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
    /// <summary>A mixer asset: the parameters it exposes, each with its value, which SetFloat changes.</summary>
    public class AudioMixer : Object
    {
        public ExposedParameter[] exposedParameters = new ExposedParameter[0];

        /// <summary>False, changing nothing, for a name the mixer does not expose.</summary>
        public bool SetFloat(string name, float value)
        {
            int index = System.Array.FindIndex(exposedParameters, p => p.name == name);
            if (index < 0) return false;
            exposedParameters[index].value = value;
            return true;
        }

        /// <summary>False, with value 0, for a name the mixer does not expose.</summary>
        public bool GetFloat(string name, out float value)
        {
            int index = System.Array.FindIndex(exposedParameters, p => p.name == name);
            value = index < 0 ? 0f : exposedParameters[index].value;
            return index >= 0;
        }

        [System.Serializable]
        public struct ExposedParameter
        {
            public string name;
            public float value;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
