// The engine stand-in's player loop: life-cycle messages, fixed steps (each moving the rigidbodies by their
// velocities), coroutines, Invoke, Destroy, scene loads and the cameras' OnPostRender.
// The host and the tests drive it with Frame(); Reset() empties the world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs one frame in this order: the frame-start event, any pending scene loads, then fixed
    /// steps for as long as the accumulated scaled time covers Time.fixedDeltaTime, then Start,
    /// Update, coroutines, Invoke, LateUpdate, queued destroys, camera post-render, end-of-frame
    /// coroutines and destroys once more. Behaviours join _behaviours when they awake and leave it
    /// when dismantled. Message methods are found by reflection and cached per type, name and
    /// parameter count. Exceptions from scripts are logged, not thrown.
    /// </summary>
    public static class EngineLoop
    {
        private const BindingFlags MESSAGE_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string, int), MethodInfo> _messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float time)> _invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object target, float time)> _destroys = new List<(Object, float)>();
        private static float _fixedTimeAhead;

        internal static bool InEndOfFrame { get; private set; }

        /// <summary>Set once the game has asked to quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Raised at the start of every frame, before any script runs (input devices update here).</summary>
        public static event System.Action FrameStarting;

        /// <summary>Raised when the world is emptied, for the other stand-ins to forget their state.</summary>
        public static event System.Action Resetting;

        public static void Frame(float unscaledDeltaTime = 1f / 60f)
        {
            Time.frameCount++;
            FrameStarting?.Invoke();
            SceneManager.LoadPending();

            Time.unscaledDeltaTime = unscaledDeltaTime;
            Time.unscaledTime += unscaledDeltaTime;
            float frameDelta = unscaledDeltaTime * Time.timeScale;
            _fixedTimeAhead += frameDelta;
            float frameEnd = Time.time + frameDelta;

            // Nothing caps the catch-up here. Unity limits it by Time.maximumDeltaTime, but this
            // loop runs as many fixed steps as the accumulated time holds, so one long frame delta
            // gives many steps.
            while (Time.timeScale > 0f && _fixedTimeAhead >= Time.fixedDeltaTime - 1e-6f)
            {
                _fixedTimeAhead -= Time.fixedDeltaTime;
                // Time.time is not changed during the fixed steps and still holds the previous
                // frame's value. In Unity, Time.time read in FixedUpdate gives the fixed-step
                // time.
                Time.deltaTime = Time.fixedDeltaTime;
                RunStarts();
                Broadcast("FixedUpdate");
                foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.Step(Time.fixedDeltaTime);
            }

            Time.time = frameEnd;
            Time.timeSinceLevelLoad += frameDelta;
            Time.deltaTime = frameDelta;
            RunStarts();
            Broadcast("Update");
            ResumeCoroutines(false);
            RunInvokes();
            Broadcast("LateUpdate");
            ProcessDestroys();
            Render();

            InEndOfFrame = true;
            ResumeCoroutines(true);
            InEndOfFrame = false;
            ProcessDestroys();
        }

        public static void Reset()
        {
            foreach (GameObject go in GameObject.AllInScenes())
            {
                if (go.transform.parent == null) DestroyNow(go);
            }
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroys.Clear();
            _fixedTimeAhead = 0f;
            SceneManager.Reset();
            Resources.Reset();
            Time.time = Time.unscaledTime = Time.timeSinceLevelLoad = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            QuitRequested = false;
            Resetting?.Invoke();
        }

        internal static void Guard(System.Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static MethodInfo Message(Type type, string name, int parameters)
        {
            if (_messages.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                found = t.GetMethods(MESSAGE_FLAGS).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                if (found != null) break;
            }
            _messages[(type, name, parameters)] = found;
            return found;
        }

        private static void Send(Behaviour behaviour, string name)
        {
            Send(behaviour, name, null);
        }

        // A message sent with an argument also reaches a method declared without its parameter, as in the engine
        internal static void Send(Behaviour behaviour, string name, object argument)
        {
            MethodInfo method = Message(behaviour.GetType(), name, argument == null ? 0 : 1);
            if (method == null && argument != null)
            {
                method = Message(behaviour.GetType(), name, 0);
                argument = null;
            }
            if (method == null) return;
            Guard(() =>
            {
                object result = method.Invoke(behaviour, argument == null ? null : new[] { argument });
                if (result is IEnumerator routine && behaviour is MonoBehaviour mb) StartCoroutine(mb, routine);
            });
        }

        private static void Broadcast(string name)
        {
            foreach (Behaviour b in _behaviours.ToList())
            {
                if (b.Live && b.Started && !b.Destroyed) Send(b, name);
            }
        }

        // Each enabled camera renders nothing, then the scripts on its object get OnPostRender with its target active
        private static void Render()
        {
            // Cameras render in the order their behaviours awoke, not sorted by depth as in Unity.
            foreach (Camera camera in _behaviours.OfType<Camera>().Where(c => c.Live && !c.Destroyed).ToList())
            {
                RenderTexture.active = camera.targetTexture;
                foreach (Behaviour b in camera.gameObject.Components.OfType<Behaviour>().ToList())
                {
                    if (b.Live && b.Started && !b.Destroyed) Send(b, "OnPostRender");
                }
                RenderTexture.active = null;
            }
        }

        private static void RunStarts()
        {
            foreach (Behaviour b in _behaviours.ToList())
            {
                if (!b.Live || b.Started || b.Destroyed) continue;
                b.Started = true;
                Send(b, "Start");
            }
        }

        internal static void Activate(Component component)
        {
            if (!(component is Behaviour b) || b.Destroyed) return;
            if (!b.Awoken)
            {
                b.Awoken = true;
                _behaviours.Add(b);
                Send(b, "Awake");
            }
            if (b.enabled && !b.Live && !b.Destroyed && b.gameObject.activeInHierarchy)
            {
                b.Live = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Deactivate(Behaviour b, bool stopCoroutines)
        {
            b.Live = false;
            Send(b, "OnDisable");
            if (stopCoroutines) StopCoroutines(b as MonoBehaviour);
        }

        internal static void ApplyActivity(List<GameObject> subtree, List<bool> before)
        {
            for (int i = 0; i < subtree.Count; i++)
            {
                GameObject go = subtree[i];
                bool now = go.activeInHierarchy;
                if (now == before[i]) continue;
                foreach (Component c in go.Components.ToList())
                {
                    if (now) Activate(c);
                    else if (c is Behaviour b && b.Live) Deactivate(b, true);
                }
            }
        }

        internal static void ActivateTree(GameObject root)
        {
            if (!root.activeInHierarchy) return;
            foreach (GameObject go in root.Subtree())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.Components.ToList()) Activate(c);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy || owner.Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return coroutine;
            }
            Guard(coroutine.Step);
            if (!coroutine.Done) _coroutines.Add(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in _coroutines.Where(c => c.Owner == (object)owner)) c.Stop();
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in _coroutines.ToList())
            {
                if (c.Ready(endOfFrame))
                {
                    Guard(c.Step);
                    if (!c.Done) continue;
                }
                if (c.Done) _coroutines.Remove(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            _invokes.Add((owner, methodName, Time.time + time));
        }

        private static void RunInvokes()
        {
            foreach (var entry in _invokes.ToList())
            {
                if (entry.time > Time.time) continue;
                _invokes.Remove(entry);
                if (entry.owner.Destroyed) continue;
                MethodInfo method = entry.owner.GetType().GetMethod(entry.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A name with no matching method is skipped silently here, where Unity logs an
                // error that the method couldn't be called.
                if (method != null) Guard(() => method.Invoke(entry.owner, null));
            }
        }

        internal static void QueueDestroy(Object target, float delay)
        {
            _destroys.Add((target, Time.time + delay));
        }

        private static void ProcessDestroys()
        {
            foreach (var entry in _destroys.ToList())
            {
                if (entry.time > Time.time) continue;
                _destroys.Remove(entry);
                DestroyNow(entry.target);
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target == null) return;
            if (target is GameObject go)
            {
                List<GameObject> subtree = go.Subtree();
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.Components.ToList()) Dismantle(c);
                }
                go.transform.parent?.Children.Remove(go.transform);
                foreach (GameObject g in subtree)
                {
                    g.Destroyed = true;
                    GameObject.Forget(g);
                }
            }
            else if (target is Component component && !(component is Transform))
            {
                Dismantle(component);
                component.gameObject.Components.Remove(component);
            }
            else
            {
                // A Transform reaches this branch and is only flagged as destroyed. Unity refuses
                // to destroy a Transform and logs an error telling you to destroy the game object
                // instead.
                target.Destroyed = true;
            }
        }

        private static void Dismantle(Component component)
        {
            if (component is Behaviour b)
            {
                if (b.Live) Deactivate(b, true);
                if (b.Awoken) Send(b, "OnDestroy");
                _behaviours.Remove(b);
                _invokes.RemoveAll(i => i.owner == (object)b);
            }
            component.Destroyed = true;
        }
    }
}
