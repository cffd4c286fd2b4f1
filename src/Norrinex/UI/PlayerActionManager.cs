/*
 * Shows a button prompt over each unoccupied car. Start takes one Image per child, expecting
 * eight. LateUpdate places prompts for the first eight unoccupied cars at their clamped screen
 * positions and hides the rest.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Norrinex.UI
{
    public class PlayerActionManager : MonoBehaviour
    {
        private const float BUTTON_Y_OFFSET = 40f;
        private const int PLAYER_NUMBER = 8;

        Image[] _buttonSprites = new Image[PLAYER_NUMBER];
        private CarStateSingletonComponent _carState;
        private Canvas _canvas;

        public void Start()
        {
            if (transform.childCount != PLAYER_NUMBER)
            {
                Debug.LogError("Mismatches button sprite count: " + transform.childCount + " vs " + PLAYER_NUMBER);
            }

            // Fills slots by child index even after the mismatch logged above; every slot starts
            // hidden.
            for (int i = 0; i < transform.childCount; i++)
            {
                _buttonSprites[i] = transform.GetChild(i).GetComponent<Image>();
                _buttonSprites[i].enabled = false;
            }

            _carState = MonoSingleton<CarStateSingletonComponent>.Instance;
            // Canvas comes from the grandparent and is used for scaling.
            _canvas = transform.parent.parent.GetComponent<Canvas>();
        }

        public void LateUpdate()
        {
            // With no unoccupied cars, every prompt is hidden and parked off-screen at x = -1000.
            if (_carState.UnoccupiedCars.Count == 0)
            {
                foreach (var sprite in _buttonSprites)
                {
                    sprite.enabled = false;
                    sprite.rectTransform.anchoredPosition = new Vector3(-1000, 0, 0);
                }
            }

            for (int i = 0; i < _buttonSprites.Length; i++)
            {
                if (i < _carState.UnoccupiedCars.Count && _carState.UnoccupiedCars[i] != null && _carState.UnoccupiedCars[i].gameObject.activeSelf)
                {
                    Vector3 onScreenPosition = Camera.main.WorldToScreenPoint(_carState.UnoccupiedCars[i].position);
                    // Bobs the prompt: RoundToInt(Time.time * 4) changes parity every quarter
                    // second, giving 0 or -4 pixels, for example 0 at 1.0 s and -4 at 1.2 s.
                    int updownStep = (Mathf.RoundToInt(Time.time * 4)) % 2 * -4;
                    // The 40-unit offset is multiplied by the scale factor to get pixels, and the
                    // result is divided by it again when converting to canvas units.
                    Vector2 clampedPosition = ScreenUtility.ScreenEdgeClamp(onScreenPosition, BUTTON_Y_OFFSET * _canvas.scaleFactor);
                    Vector3 offsetClampedPosition = new Vector3(clampedPosition.x, clampedPosition.y + updownStep, onScreenPosition.z);
                    _buttonSprites[i].rectTransform.anchoredPosition = OriginPosition.OriginLowerLeftToOriginCenter(offsetClampedPosition, Screen.width, Screen.height) / _canvas.scaleFactor;
                    _buttonSprites[i].enabled = true;
                }
                else 
                {
                    _buttonSprites[i].enabled = false;
                }
            }
        }
    }
}
