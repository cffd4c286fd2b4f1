/*
 * Holds one string option and its index as a text label. AssignValue must run first because it
 * caches the text component; it then hides the label until Activate(true) shows it.
 */
using UnityEngine;
using TMPro;

namespace Norrinex.UI
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class MultiOption : MonoBehaviour
    {
        public string Value { get; private set; }
        public bool IsActive { get; private set; }
        public int Index { get; private set; }

        TextMeshProUGUI _text;

        public void AssignValue(string value, int index)
        {
            Value = value;
            Index = index;

            _text = transform.GetComponent<TextMeshProUGUI>();
            _text.text = value;
            Activate(false);
        }

        public void Activate(bool on)
        {
            _text.enabled = on;
            IsActive = on;
        }
    }
}
