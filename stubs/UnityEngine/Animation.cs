// Stand-in for UnityEngine's Animation, AnimationClip and Animator: state only, nothing is animated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A blank clip; its length is 0 unless set.</summary>
    public class AnimationClip : Object
    {
        public float length;
    }

    /// <summary>A curve of values over time, straight between its keys.</summary>
    [System.Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    [System.Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
    }

    /// <summary>Plays its clip: isPlaying holds from Play until the clip's length has passed in scaled time.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        [System.NonSerialized] private bool _playing;
        [System.NonSerialized] private float _startTime;

        public bool isPlaying
        {
            get { return _playing && clip != null && Time.time - _startTime < clip.length; }
        }

        /// <summary>Starts the clip unless it is already playing.</summary>
        public bool Play()
        {
            if (clip == null) return false;
            if (!isPlaying) _startTime = Time.time;
            _playing = true;
            return true;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void Rewind()
        {
            _startTime = Time.time;
        }
    }

    /// <summary>Keeps its parameters by hash, and the last trigger as the state it went to.</summary>
    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        [System.NonSerialized] private int _lastTrigger;
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();

        /// <summary>The same hash for the same name (32-bit FNV-1a of its characters).</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                _names[(int)hash] = name;
                return (int)hash;
            }
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            _lastTrigger = id;
        }

        /// <summary>What the animation would show: the last trigger and the bools that are set, by name.</summary>
        internal string State
        {
            get
            {
                IEnumerable<int> shown = _bools.Where(b => b.Value).Select(b => b.Key).Prepend(_lastTrigger);
                return string.Join(", ", shown.Where(_names.ContainsKey).Select(id => _names[id]));
            }
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            _bools[id] = value;
        }

        public void SetFloat(int id, float value)
        {
            _floats[id] = value;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            _layerWeights[layerIndex] = weight;
        }
    }
}
