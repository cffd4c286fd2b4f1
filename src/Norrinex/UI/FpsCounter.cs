using TMPro;
using UnityEngine;

namespace Norrinex.UI
{
    /// <summary>
    /// Shows the frames per second while the Show FPS setting is on.
    /// </summary>
    public class FpsCounter : MonoBehaviour
    {
        private TextMeshProUGUI _text;

        private void Start()
        {
            _text = GetComponent<TextMeshProUGUI>();
        }

        private void Update()
        {
            _text.enabled = MonoSingleton<GameStateSingletonComponent>.Instance.ShowFps;
            if (_text.enabled)
            {
                _text.text = Mathf.RoundToInt(1f / Time.unscaledDeltaTime) + " FPS";
            }
        }
    }
}
