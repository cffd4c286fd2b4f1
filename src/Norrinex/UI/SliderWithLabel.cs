/*
 * A Slider that shows its value as text in the "Image/Value" child, with Increment and Decrement
 * keeping the result between 0 and 1. The readout is value × 10 with no decimals, so 0.72 shows as
 * "7". Only Start, Increment and Decrement refresh the text, so setting value directly leaves the
 * readout stale.
 */
using TMPro;
using UnityEngine.UI;

namespace Norrinex.UI
{
    public class SliderWithLabel : Slider
    {
        private TextMeshProUGUI _readout;

        protected override void Start()
        {
            base.Start();
            
            _readout = transform.Find("Image/Value").GetComponent<TextMeshProUGUI>();

            UpdateReadout();
        }

        public void Increment(float amount)
        {
            value += amount;

            if (value > 1.0F)
            {
                value = 1.0F;
            }
            
            UpdateReadout();
        }
        
        public void Decrement(float amount)
        {
            value -= amount;
            
            if (value < 0.0F)
            {
                value = 0.0F;
            }
            
            UpdateReadout();
        }

        private void UpdateReadout()
        {
            _readout.text = $"{(value * 10):f0}";
        }
    }
}
