/*
 * Base for screen-space labels that follow a player. Initialize caches the canvas, rect and text,
 * then calls UpdatePlayer to set the camera and text colour. Each LateUpdate retargets the
 * player's current object if it has changed. When player tags are on and that object is active, it
 * computes a clamped screen point with GetClampedScreenPosition, moves the label there with
 * PositionUI and shows it; otherwise it hides the label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Norrinex.UI
{
    public abstract class OverPlayerUI : MonoBehaviour
    {
        /// <summary>
        /// Label heights as fractions of screen height, chosen by player state; on a 1080-pixel
        /// screen the car offset is about 49.7 pixels.
        /// </summary>
        protected const float CAR_MODE_Y_OFFSET = 0.046f;
        protected const float MECH_MODE_Y_OFFSET = 0.074f;
        protected const float LAUNCHER_MODE_Y_OFFSET = 0.0925f;

        protected RectTransform _rectTransform;
        protected Transform _trackedTransform;
        protected TMPro.TextMeshProUGUI _text;
        protected Player _player;
        protected Color _playerColor;
        protected Camera _mainCamera;
        protected Canvas _canvas;
        protected bool _visible;

        protected Vector3 _offsetPosition;
        protected Vector3 _screenPosition;

        protected Vector2 _clampedXY;

        /// <summary>
        /// Reused every frame, so computing the frustum allocates no new array.
        /// </summary>
        private Plane[] _frustumPlanes = new Plane[6];

        protected Ray _downwardsRay;

        protected GameStateSingletonComponent _gameState;

        public virtual void Initialize(Canvas canvas, Player player)
        {
            _canvas = canvas;
            _rectTransform = transform as RectTransform;
            _downwardsRay = new Ray(Vector3.zero, Vector3.down);

            if (_rectTransform == null)
            {
                Debug.LogError("No RectTransform found on " + gameObject.name + "!");
            }

            // Fetched before UpdatePlayer, which sets its colour.
            _text = GetComponent<TMPro.TextMeshProUGUI>();

            if (_text == null)
            {
                Debug.LogError("PlayerTag has no Text component!");
            }

            UpdatePlayer(player);
            _gameState = MonoSingleton<GameStateSingletonComponent>.Instance;
        }

        public virtual void LateUpdate()
        {
            // Hide clears _visible, so once the label is hidden this returns early until Show is
            // called again.
            if (!_visible || _player == null)
            {
                return;
            }

            // Follows the player's current object, which can change; a null current object keeps
            // the previous target.
            if (_trackedTransform == null || _trackedTransform.gameObject != _player.CurrentGameobject)
            {
                if (_player.CurrentGameobject != null)
                {
                    _trackedTransform = _player.CurrentGameobject.transform;
                }
            }

            if (_gameState.ShowPlayerTags && _trackedTransform != null && _trackedTransform.gameObject.activeInHierarchy)
            {
                GetClampedScreenPosition();
                PositionUI();
                Show();
            }
            else
            {
                Hide();
            }
        }

        public virtual void GetClampedScreenPosition()
        {
            if (_mainCamera == null)
            {
                return;
            }

            GeometryUtility.CalculateFrustumPlanes(_mainCamera, _frustumPlanes);

            // We want to determine the y offset of the player based on whether or not they're above the ground
            Vector3 trackedObjectWorldPosition = _trackedTransform.position;

            _downwardsRay.origin = trackedObjectWorldPosition;

            float distanceFromGround;

            // Casts straight down from the object against the frustum plane at index 3, the top
            // plane in Unity's ordering, and lowers the point by the hit distance when the ray
            // hits it.
            if (_frustumPlanes[3].Raycast(_downwardsRay, out distanceFromGround))
            {
                trackedObjectWorldPosition.y -= distanceFromGround;
            }

            // Get onscreen position for player
            _screenPosition = _mainCamera.WorldToScreenPoint(trackedObjectWorldPosition);

            // Dead players are checked first and get the largest offset; otherwise a Mech-tagged
            // object gets the mech offset and anything else gets the car offset.
            if (_player.PlayingAsDead)
            {
                _clampedXY = ScreenUtility.ScreenEdgeClamp(_screenPosition, Screen.height * LAUNCHER_MODE_Y_OFFSET);
                return;
            }

            if (_player.CurrentGameobject.CompareTag("Mech"))
            {
                _clampedXY = ScreenUtility.ScreenEdgeClamp(_screenPosition, Screen.height * MECH_MODE_Y_OFFSET);
                return;
            }

            _clampedXY = ScreenUtility.ScreenEdgeClamp(_screenPosition, Screen.height * CAR_MODE_Y_OFFSET);
        }

        public virtual void PositionUI()
        {
            _offsetPosition = new Vector3(_clampedXY.x, _clampedXY.y, _screenPosition.z);
            // Divides by the canvas scale factor to turn pixels into canvas units; for example,
            // 200 pixels at scale 2 become 100.
            _rectTransform.anchoredPosition = OriginPosition.OriginLowerLeftToOriginCenter(_offsetPosition, Screen.width, Screen.height) / _canvas.scaleFactor;
        }

        public virtual void UpdatePlayer(Player player)
        {
            // Camera.main is looked up again on each player change.
            _mainCamera = Camera.main;

            if (_mainCamera == null)
            {
                Debug.LogError("Unable to locate main camera!");
            }

            _player = player;
            _playerColor = _player.VisualData.TextColor;
            _text.color = _playerColor;
        }

        public virtual void Show()
        {
            _text.enabled = true;
            _visible = true;
        }

        public virtual void Hide()
        {
            _text.enabled = false;
            _visible = false;
        }
    }
}
