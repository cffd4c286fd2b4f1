// Stand-in for UnityEngine.EventSystems' UIBehaviour, BaseEventData and EventSystem: the selected object only.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Keeps enabled event systems in a list that is cleared on Reset, along with one selected
    /// object. OnDeselect and OnSelect go only to that object's enabled, active Selectables,
    /// whereas Unity sends them to every active handler component.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }

    public class BaseEventData
    {
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();

        [System.NonSerialized] private GameObject _currentSelected;

        static EventSystem()
        {
            EngineLoop.Resetting += () => _systems.Clear();
        }

        /// <summary>The first enabled event system.</summary>
        public static EventSystem current
        {
            get { return _systems.Count > 0 ? _systems[0] : null; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return _currentSelected; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _systems.Add(this);
        }

        protected override void OnDisable()
        {
            _systems.Remove(this);
            base.OnDisable();
        }

        /// <summary>Deselects the selected object's Selectables, then selects the given object's.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == _currentSelected) return;

            var eventData = new BaseEventData();
            Send(_currentSelected, s => s.OnDeselect(eventData));
            _currentSelected = selected;
            Send(_currentSelected, s => s.OnSelect(eventData));
        }

        private static void Send(GameObject target, System.Action<Selectable> message)
        {
            if (target == null) return;
            foreach (Selectable selectable in target.GetComponents<Selectable>())
            {
                if (selectable.enabled && selectable.gameObject.activeInHierarchy) message(selectable);
            }
        }
    }
}
