/*
 * Shows a name tag over a player and keeps following whichever GameObject that player currently
 * controls. While the player holds Select, the tag grows by 30% and its underlay and outline turn
 * white; on release the scale and colours captured in Initialize come back. The base class
 * supplies the text, tracked transform, game state and the positioning and show/hide calls.
 */
using UnityEngine;

namespace Norrinex.UI
{
    public class PlayerTag : OverPlayerUI
    {
        private static readonly int UnderlayColor = Shader.PropertyToID("_UnderlayColor");
        private static readonly int OutlineColor = Shader.PropertyToID("_OutlineColor");

        private Vector3 _largerScale;
        private Vector3 _normalScale;

        private Color _underlayColor;
        private Color _outlineColor;

        private bool _textIsLitUp;

        public override void Initialize(Canvas canvas, Player player)
        {
            base.Initialize(canvas, player);
            // Scale and colours are captured once here so that releasing Select can restore them;
            // before Initialize runs they are still default values.
            _normalScale = transform.localScale;
            _largerScale = _normalScale * 1.3f;
            _underlayColor = _text.fontMaterial.GetColor(UnderlayColor);
            _outlineColor = _text.fontMaterial.GetColor(OutlineColor);
            Show();
        }

        public override void LateUpdate()
        {
            if (_player == null)
            {
                return;
            }

            // Picks up the player's new object after a respawn. If the player currently has no
            // object, the previous transform is kept.
            if (_trackedTransform == null || _trackedTransform.gameObject != _player.CurrentGameobject)
            {
                if (_player.CurrentGameobject != null)
                {
                    _trackedTransform = _player.CurrentGameobject.transform;
                }
            }

            // Hidden whenever tags are turned off, nothing is tracked, or the tracked object is
            // inactive in the hierarchy.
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

            if (_player.InputState == null)
            {
                return;
            }

            // _textIsLitUp makes the material writes happen only when Select is pressed or
            // released, not on every frame it is held.
            if (_player.InputState.GetAction(Action.Select) && !_textIsLitUp)
            {
                _textIsLitUp = true;
                transform.localScale = _largerScale;
                _text.fontMaterial.SetColor(UnderlayColor, Color.white);
                _text.fontMaterial.SetColor(OutlineColor, Color.white);
            }

            else if (!_player.InputState.GetAction(Action.Select) && _textIsLitUp)
            {
                _textIsLitUp = false;
                transform.localScale = _normalScale;
                _text.fontMaterial.SetColor(UnderlayColor, _underlayColor);
                _text.fontMaterial.SetColor(OutlineColor, _outlineColor);
            }
        }

        public override void UpdatePlayer(Player player)
        {
            base.UpdatePlayer(player);
            if (string.IsNullOrEmpty(player.CustomPlayerTag))
            {
                // Uses a short fallback label such as "P2" when the player has no custom tag.
                _text.text = $"P{_player.PlayerNumber}";
            }
            else
            {
                _text.text = player.CustomPlayerTag;
            }
        }
    }
}
