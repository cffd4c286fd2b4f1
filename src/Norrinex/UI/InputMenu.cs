/*
 * Shows and flips a player's steering mode: the label is refreshed from the slot's current player
 * when the menu opens and after each toggle, which changes the Player itself.
 */
using TMPro;
using UnityEngine;

namespace Norrinex.UI
{
    /// <summary>
    /// A player slot's input options: whether the player steers relative to the screen or to the car.
    /// </summary>
    public class InputMenu : MonoBehaviour
    {
        private CanvasGroup _canvasGroup;
        private TextMeshProUGUI _steeringText;
        private PlayerSlot _playerSlot;

        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            // Finds its label by the child path Steering/Text, so the prefab must keep that
            // hierarchy.
            _steeringText = transform.Find("Steering/Text").GetComponent<TextMeshProUGUI>();
            _playerSlot = GetComponentInParent<PlayerSlot>();
        }

        public void Show()
        {
            ShowSteering(_playerSlot.CurrentPlayer);
            _canvasGroup.Toggle(true);
        }

        public void Hide()
        {
            _canvasGroup.Toggle(false);
        }

        public void ToggleSteering(Player player)
        {
            player.UseScreenSpaceSteering = !player.UseScreenSpaceSteering;
            ShowSteering(player);
        }

        private void ShowSteering(Player player)
        {
            _steeringText.text = "Steering: " + (player.UseScreenSpaceSteering ? "Screen Space" : "Car");
        }
    }
}
