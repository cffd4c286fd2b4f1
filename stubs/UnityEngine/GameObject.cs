// Stand-in for UnityEngine.GameObject: name, tag, layer, activity, components, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every non-asset object in a static list for Find and Reset. Its components sit in a
    /// list where the Transform comes first and a new Transform replaces it in place. SetActive
    /// records each descendant's activeInHierarchy before the change, so EngineLoop enables or
    /// disables only those whose state actually flips.
    /// </summary>
    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> _all = new List<GameObject>();

        [NonSerialized] internal readonly List<Component> Components = new List<Component>();
        [NonSerialized] internal Scene Scene;
        [NonSerialized] internal bool IsAsset;
        [NonSerialized] internal bool ActiveSelfRaw = true;
        [NonSerialized] private Transform _transform;

        /// <summary>
        /// This is a plain field that accepts any string, while Unity throws when a tag not defined
        /// in the project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type type in components) AddComponent(type);
        }

        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            IsAsset = isAsset;
            Scene = isAsset ? default : SceneManager.ActiveScene;
            AttachComponent(new Transform());
            if (!isAsset) _all.Add(this);
        }

        internal static IEnumerable<GameObject> AllInScenes()
        {
            return _all.Where(g => !g.Destroyed).ToList();
        }

        internal static void Forget(GameObject go)
        {
            _all.Remove(go);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return ActiveSelfRaw; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (IsAsset || Destroyed || !ActiveSelfRaw) return false;
                Transform parent = _transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (ActiveSelfRaw == value) return;
            List<GameObject> subtree = Subtree();
            List<bool> before = subtree.Select(g => g.activeInHierarchy).ToList();
            ActiveSelfRaw = value;
            EngineLoop.ApplyActivity(subtree, before);
        }

        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++)
            {
                foreach (Transform child in list[i].transform.Children) list.Add(child.gameObject);
            }
            return list;
        }

        public bool CompareTag(string tagToCompare)
        {
            return tag == tagToCompare;
        }

        internal void AttachComponent(Component component)
        {
            component.GameObjectRef = this;
            if (component is Transform t)
            {
                if (_transform != null)
                {
                    t.CopyFrom(_transform);
                    Components[Components.IndexOf(_transform)] = t;
                }
                else
                {
                    Components.Add(t);
                }
                _transform = t;
            }
            else
            {
                Components.Add(component);
            }
        }

        /// <summary>Calls the method of that name taking one argument on every behaviour of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Behaviour behaviour in GetComponents<Behaviour>())
            {
                EngineLoop.Send(behaviour, methodName, value);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(component);
            if (activeInHierarchy) EngineLoop.Activate(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return Components.FirstOrDefault(c => !c.Destroyed && type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return Components.Where(c => !c.Destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        internal T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in AllInScenes().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    Transform found = root.transform.Find(parts[1]);
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return AllInScenes().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }
}
