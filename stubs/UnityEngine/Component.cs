// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: components, enabled state, coroutines, Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject GameObjectRef;

        public GameObject gameObject
        {
            get { return GameObjectRef; }
        }

        public Transform transform
        {
            get { return GameObjectRef.transform; }
        }

        public override string name
        {
            get { return GameObjectRef.name; }
            set { GameObjectRef.name = value; }
        }

        public string tag
        {
            get { return GameObjectRef.tag; }
            set { GameObjectRef.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return GameObjectRef.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return GameObjectRef.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return GameObjectRef.GetComponent(type);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GameObjectRef.GetComponentInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return GameObjectRef.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool Awoken;
        [NonSerialized] internal bool Started;
        [NonSerialized] internal bool Live;
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (value && GameObjectRef != null && gameObject.activeInHierarchy) EngineLoop.Activate(this);
                else if (!value && Live) EngineLoop.Deactivate(this, false);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.Invoke(this, methodName, time);
        }
    }
}
