// Stand-in for UnityEngine.UI's Button, Slider, Scrollbar and InputField: their values; an input field takes typed
// text at its caret while it is active and selected. Also the layout's AspectRatioFitter, which only keeps whether it
// is enabled.
namespace UnityEngine.UI
{
    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_Value;

        /// <summary>Kept within the default range 0..1.</summary>
        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";
        [System.NonSerialized] private int _caretPosition;
        [System.NonSerialized] private bool _focused;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public int caretPosition
        {
            get { return _caretPosition; }
            set { _caretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public void ActivateInputField()
        {
            _focused = true;
        }

        public void DeactivateInputField()
        {
            _focused = false;
        }

        /// <summary>Types text into the selected input field at its caret if it is active; false if none takes it.</summary>
        internal static bool Type(string typed)
        {
            GameObject selected = EventSystems.EventSystem.current?.currentSelectedGameObject;
            InputField field = selected != null ? selected.GetComponent<InputField>() : null;
            if (field == null || !field._focused || !field.enabled || !selected.activeInHierarchy) return false;
            int caret = Mathf.Clamp(field._caretPosition, 0, field.m_Text.Length);
            field.text = field.m_Text.Insert(caret, typed);
            field._caretPosition = caret + typed.Length;
            return true;
        }
    }

    public class AspectRatioFitter : EventSystems.UIBehaviour
    {
    }
}
