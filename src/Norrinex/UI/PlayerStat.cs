/*
 * Holds the name label, value label and star image of one stat row; PlayerScore fills in both
 * labels.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Norrinex.UI
{
    public class PlayerStat : MonoBehaviour
    {
        public TextMeshProUGUI StatName;
        public TextMeshProUGUI StatValue;
        public Image StarImage;
    }
}
