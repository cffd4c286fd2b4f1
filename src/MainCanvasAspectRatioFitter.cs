using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main canvas located in _project_twisted/UI/UX/Canvases/MainCanvas.prefab applies this component at the root as a condition for disabling AspectRatioFitter
/// </summary>
public class MainCanvasAspectRatioFitter : MonoBehaviour
{
    // References
    private UnityEngine.UI.AspectRatioFitter _aspectRatioFitter;
    private RectTransform     _rectTransform;

    private void Awake()
    {
        _aspectRatioFitter = GetComponent<UnityEngine.UI.AspectRatioFitter>();
        _rectTransform     = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Runs every frame so window resizes are followed.
    /// </summary>
    private void Update()
    {
        // Check if at our widest our game is at LEAST 16:9. Otherwise it means the aspect ratio aggregators is showing and we
        // want to reset these values.
        if ((float)Screen.width / Screen.height < 1.7778f) // By reset, we mean disable AspectRatioFitter and reset RectTransform
        {
            _aspectRatioFitter.enabled = false;
            _rectTransform.offsetMax = Vector2.zero;
            _rectTransform.offsetMin = Vector2.zero;
        }
        else // Otherwise, re-enable aspect ratio fitter because our screen is 16:9 and we don't want it to get stretched
        {
            // Offsets are only zeroed in the narrow branch; here the fitter sizes the rect.
            _aspectRatioFitter.enabled = true;
        }
    }
}
