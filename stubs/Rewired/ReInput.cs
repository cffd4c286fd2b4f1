// Stand-in for the Rewired input package: 9 players (8 is the keyboard player), each keeping its actions'
// values as the host or a test sets them. A set value is read from the next frame on; Down and Up hold
// for the one frame in which a button changed. A pad counts as connected once something is set for its player.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        private const int PLAYER_COUNT = 9;
        private const int KEYBOARD_PLAYER = 8;

        /// <summary>
        /// Players exist from first use without any Input Manager in the scene, whereas Rewired's
        /// ReInput is not ready until one has initialised it.
        /// </summary>
        public static PlayerHelper players { get; private set; } = new PlayerHelper();

        static ReInput()
        {
            EngineLoop.FrameStarting += () => players.Update();
            EngineLoop.Resetting += () => players = new PlayerHelper();
        }

        public sealed class PlayerHelper
        {
            private readonly Player[] _players = Enumerable.Range(0, PLAYER_COUNT).Select(id => new Player(id == KEYBOARD_PLAYER)).ToArray();

            public Player GetPlayer(int playerId)
            {
                return _players[playerId];
            }

            internal void Update()
            {
                foreach (Player player in _players) player.Update();
            }
        }
    }

    public sealed class Player
    {
        private const float REPEAT_DELAY = 0.5f;
        private const float REPEAT_INTERVAL = 0.1f;

        private readonly Dictionary<int, float> _pending = new Dictionary<int, float>();
        private readonly Dictionary<int, float> _current = new Dictionary<int, float>();
        private readonly Dictionary<int, float> _previous = new Dictionary<int, float>();
        private readonly Dictionary<int, float> _pressedAt = new Dictionary<int, float>();

        /// <summary>Motor levels and durations as last set, by motor index.</summary>
        public readonly float[] MotorLevels = new float[2];
        public readonly float[] MotorDurations = new float[2];

        public ControllerHelper controllers { get; }

        internal Player(bool hasKeyboard)
        {
            controllers = new ControllerHelper(hasKeyboard);
        }

        /// <summary>Presses (1), releases (0) or tilts an action's input, from the next frame on.</summary>
        public void SetValue(int actionId, float value)
        {
            _pending[actionId] = value;
            controllers.Connect();
        }

        internal void Update()
        {
            _previous.Clear();
            foreach (var pair in _current) _previous[pair.Key] = pair.Value;
            foreach (var pair in _pending)
            {
                _current[pair.Key] = pair.Value;
                if (pair.Value != 0f && Value(_previous, pair.Key) == 0f) _pressedAt[pair.Key] = Time.unscaledTime;
            }
        }

        private static float Value(Dictionary<int, float> values, int actionId)
        {
            return values.TryGetValue(actionId, out float value) ? value : 0f;
        }

        /// <summary>
        /// Gives the set value exactly as it stands, while Rewired would first apply its input
        /// behaviour's dead zones and sensitivity.
        /// </summary>
        public float GetAxis(int actionId)
        {
            return Value(_current, actionId);
        }

        public bool GetButton(int actionId)
        {
            return Value(_current, actionId) != 0f;
        }

        public bool GetButtonDown(int actionId)
        {
            return GetButton(actionId) && Value(_previous, actionId) == 0f;
        }

        public bool GetButtonUp(int actionId)
        {
            return !GetButton(actionId) && Value(_previous, actionId) != 0f;
        }

        public bool GetButtonRepeating(int actionId)
        {
            if (GetButtonDown(actionId)) return true;
            if (!GetButton(actionId)) return false;
            float held = Time.unscaledTime - _pressedAt[actionId] - REPEAT_DELAY;
            return held >= 0f && (int)(held / REPEAT_INTERVAL) != (int)((held - Time.unscaledDeltaTime) / REPEAT_INTERVAL);
        }

        public bool GetAnyButtonDown()
        {
            return _current.Keys.Any(GetButtonDown);
        }

        public void SetVibration(int motorIndex, float motorLevel)
        {
            SetVibration(motorIndex, motorLevel, 0f);
        }

        /// <summary>
        /// Only records the level and duration, so nothing vibrates and the level stays after the
        /// duration ends, where Rewired stops the motor once the duration has passed.
        /// </summary>
        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            MotorLevels[motorIndex] = motorLevel;
            MotorDurations[motorIndex] = duration;
        }

        public sealed class ControllerHelper
        {
            private readonly List<Joystick> _joysticks = new List<Joystick>();

            internal ControllerHelper(bool hasKeyboard)
            {
                this.hasKeyboard = hasKeyboard;
            }

            public bool hasKeyboard { get; }

            public int joystickCount
            {
                get { return _joysticks.Count; }
            }

            public IList<Joystick> Joysticks
            {
                get { return _joysticks; }
            }

            internal void Connect()
            {
                if (!hasKeyboard && _joysticks.Count == 0) _joysticks.Add(new Joystick());
            }
        }
    }

    /// <summary>A pad. Input reaches the stand-in as actions, so its raw elements stay at rest.</summary>
    public sealed class Joystick
    {
        public bool GetButton(int elementIndex)
        {
            return false;
        }

        public float GetAxisRaw(int elementIndex)
        {
            return 0f;
        }
    }

    public interface IControllerTemplate
    {
    }

    public interface IControllerTemplateAxis
    {
    }
}

namespace Rewired.Dev
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class ActionIdFieldInfo : System.Attribute
    {
        public string categoryName;
        public string friendlyName;
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class PlayerIdFieldInfo : System.Attribute
    {
        public string friendlyName;
    }
}
