// Stand-in for UnityEngine.Input's keyboard keys: a key set down or up is read from the next frame on, and
// GetKeyDown and GetKeyUp hold for the one frame in which it changed.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Tab = 9,
        Return = 13,
        BackQuote = 96,
        P = 112,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F5 = 286
    }

    public static class Input
    {
        private static readonly Dictionary<KeyCode, bool> _pending = new Dictionary<KeyCode, bool>();
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();

        static Input()
        {
            EngineLoop.FrameStarting += Update;
            EngineLoop.Resetting += () =>
            {
                _pending.Clear();
                _held.Clear();
                _down.Clear();
                _up.Clear();
            };
        }

        /// <summary>Presses (true) or releases (false) a key, from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            _pending[key] = pressed;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _up.Contains(key);
        }

        private static void Update()
        {
            _down.Clear();
            _up.Clear();
            foreach (var pair in _pending)
            {
                if (pair.Value && _held.Add(pair.Key)) _down.Add(pair.Key);
                if (!pair.Value && _held.Remove(pair.Key)) _up.Add(pair.Key);
            }
            _pending.Clear();
        }
    }
}
