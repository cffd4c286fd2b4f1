// Stand-in for TextMesh Pro's TextMeshProUGUI: text, colour, size and its material's properties, as state.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
        public float fontSize = 36f;
        public int maxVisibleCharacters = 99999;
        [System.NonSerialized] private Material _fontMaterial;

        /// <summary>This text's own material, made on first use.</summary>
        public Material fontMaterial
        {
            get { return _fontMaterial ?? (_fontMaterial = new Material()); }
        }
    }
}
