using UnityEngine;

namespace Norrinex.UI
{
    /// <summary>
    /// Allows for smooth fading to and from black.
    /// </summary>
    public class Blackout : MonoBehaviour
    {
        /// <summary>
        /// If the alpha is within this value of its target, consider the fade finished
        /// </summary>
        private const float FADE_FINISHED_THRESHOLD = 0.01f;

        /// <summary>
        /// Duration of the fade in seconds
        /// </summary>
        [Tooltip("Duration of the fade in seconds")]
        public float FadeDuration = 2.0f;

        /// <summary>
        /// Canvas group
        /// </summary>
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// Flag for fading towards black
        /// </summary>
        private bool _fadingIn = false;
        /// <summary>
        /// Flag for fading away from black
        /// </summary>
        private bool _fadingOut = false;

        /// <summary>
        /// Used for calculating progress in the fade
        /// </summary>
        private float _timer;

        /// <summary>
        /// Sets up the canvas group and asserts that one exists on the object. Also subscribes to fade in and out events.
        /// </summary>
        public void Start()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            if (_canvasGroup == null)
            {
                Debug.LogError("Unable to find CanvasGroup on " + gameObject.name + "!");
            }
            else
            {
                // Starts fully black. The view stays covered until a FadeFromBlackEvent arrives.
                SetToBlack();
            }

            // Subscribe to fade to & from black event
            EventManager.Instance.Subscribe<FadeToBlackEvent>((FadeToBlackEvent eventArgs) => { FadeToBlack(); });
            EventManager.Instance.Subscribe<FadeFromBlackEvent>((FadeFromBlackEvent eventArgs) => { FadeFromBlack(); });
        }

        /// <summary>
        /// Perform the fade.
        /// </summary>
        public void Update()
        {
            // Each fade call clears the other flag, so only one is set at a time; fade-in is
            // checked first anyway.
            if (_fadingIn)
            {
                // The threshold ends the fade and snaps alpha to the exact target, so the equality
                // checks in FadeToBlack and FadeFromBlack later hold.
                if (_canvasGroup.alpha >= 1.0f - FADE_FINISHED_THRESHOLD)
                {
                    _canvasGroup.alpha = 1.0f;
                    _fadingIn = false;
                    // IsBlackedOut becomes true only once fully black, but FadeFromBlack clears it
                    // as soon as a fade out begins.
                    MonoSingleton<UIStateSingletonComponent>.Instance.IsBlackedOut = true;
                }
                else
                {
                    // Each frame covers a share of the remaining gap equal to the normalized time,
                    // so the fade starts slow and speeds up. Mathf.Lerp clamps that share at 1.
                    _canvasGroup.alpha = Mathf.Lerp(_canvasGroup.alpha, 1.0f, FadeDurationNormalized);
                    // Unscaled time keeps the fade running while Time.timeScale is 0.
                    _timer += Time.unscaledDeltaTime;
                }
            }
            else if (_fadingOut)
            {
                if (_canvasGroup.alpha <= FADE_FINISHED_THRESHOLD)
                {
                    _canvasGroup.alpha = 0.0f;
                    _fadingOut = false;
                }
                else
                {
                    _canvasGroup.alpha = Mathf.Lerp(_canvasGroup.alpha, 0.0f, FadeDurationNormalized);
                    _timer += Time.unscaledDeltaTime;
                }
            }
        }

        /// <summary>
        /// Normalized fade timer
        /// </summary>
        public float FadeDurationNormalized
        {
            get
            {
                return RatioMapping.Map(_timer, 0.0f, FadeDuration, 0.0f, 1.0f);
            }
        }

        /// <summary>
        /// Flags a fade to black
        /// </summary>
        public void FadeToBlack()
        {
            // This is an exact comparison, so a half-finished fade still restarts with the timer
            // at 0.
            if (_canvasGroup.alpha == 1.0f)
            {
                return;
            }

            _timer = 0.0f;
            _fadingIn = true;
            _fadingOut = false;
        }

        /// <summary>
        /// Flags a fade away from black
        /// </summary>
        public void FadeFromBlack()
        {
            if (_canvasGroup.alpha == 0.0f)
            {
                return;
            }

            // Resetting the timer restarts the easing from the current alpha, so reversing
            // mid-fade starts slow again.
            _timer = 0.0f;
            _fadingOut = true;
            _fadingIn = false;
            MonoSingleton<UIStateSingletonComponent>.Instance.IsBlackedOut = false;
        }

        /// <summary>
        /// Instantly turn to black
        /// </summary>
        public void SetToBlack()
        {
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = true;
            _canvasGroup.alpha = 1.0f;
        }

        /// <summary>
        /// Instantly fade to clear
        /// </summary>
        public void Reset()
        {
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = true;
            _canvasGroup.alpha = 0.0f;
        }
    }
}
