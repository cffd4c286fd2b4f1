// Stand-in for UnityEngine.UI's Button, Slider, Scrollbar and InputField: their values, and typed text.
using UnityEngine.EventSystems;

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

    /// <summary>Text typed while the field is focused goes in at the caret; selecting the field focuses it.</summary>
    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";
        [System.NonSerialized] private int _caretPosition;
        [System.NonSerialized] private bool _focused;

        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? "";
                _caretPosition = Mathf.Clamp(_caretPosition, 0, m_Text.Length);
            }
        }

        public int caretPosition
        {
            get { return _caretPosition; }
            set { _caretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public void ActivateInputField()
        {
            if (!gameObject.activeInHierarchy || !enabled) return;
            _focused = true;
            _caretPosition = m_Text.Length;
        }

        public void DeactivateInputField()
        {
            _focused = false;
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        /// <summary>For the host and tests: types characters at the caret; ignored unless the field is focused.</summary>
        public void TypeText(string characters)
        {
            if (!_focused || string.IsNullOrEmpty(characters)) return;
            m_Text = m_Text.Insert(_caretPosition, characters);
            _caretPosition += characters.Length;
        }
    }
}
