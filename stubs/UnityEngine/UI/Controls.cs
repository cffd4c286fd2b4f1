// Stand-in for UnityEngine.UI's Button, Slider, Scrollbar and InputField: their values.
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
        }

        public void DeactivateInputField()
        {
        }
    }
}
