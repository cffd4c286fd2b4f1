/*
 * Keeps the horizontal view fixed on screens narrower than 16:9 by widening the vertical FOV each
 * frame, and uses the camera's own vertical FOV on wider screens.
 */
using UnityEngine;

public class AspectRatioFitter : MonoBehaviour
{
    private Camera _camera;
    private float fixedHorizontalFOV = 80f;

    public float verticalToHorizontalFovMultiplier = 1.6f;

    private float hFov;
    private float defaultFov;

    void Awake()
    {
        if (_camera == null)
        {
            _camera = GetComponent<Camera>();
        }

        defaultFov = _camera.fieldOfView;
        fixedHorizontalFOV = defaultFov * verticalToHorizontalFovMultiplier;
    }

    // Run every frame to update the fov as necessary
    void Update()
    {
        if (_camera.aspect < 1.7778f)
        {
            float tan = Mathf.Tan(fixedHorizontalFOV * Mathf.Deg2Rad * 0.5f);
            // The fixed horizontal FOV is converted to a vertical one: with 80 degrees and aspect
            // 1.333, tan(40°) = 0.839, divided by 1.333 gives 0.629, atan gives 32.2°, so the FOV
            // is about 64.4.
            _camera.fieldOfView = 2 * Mathf.Atan(tan / _camera.aspect) * Mathf.Rad2Deg;
        }
        else
        {
            _camera.fieldOfView = defaultFov;
        }
    }
}
