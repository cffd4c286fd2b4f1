using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Norrinex.UI
{
    /// <summary>
    /// A menu that contains a title, message, positive button, and a negative button.
    /// </summary>
    public class DialogMenu : MenuController
    {
        /// <summary>
        /// Static so the static DisplayDialog can reach them without an instance reference; Start
        /// fills them.
        /// </summary>
        private static TextMeshProUGUI _title;      // The title of the dialog
        private static TextMeshProUGUI _message;    // The message contained in the dialog
        private static Button _positiveButton;      // The positive button.
        private static Button _negativeButton;      // The negative button.
        private static TextMeshProUGUI _positiveText;//The text in the positive button
        private static TextMeshProUGUI _negativeText;// The text in the negative button

        private static System.Action _positiveCallback;    // What to do if we pressed the positive button
        private static System.Action _negativeCallback;    // What to do if we pressed the negative button

        private static DialogMenu _instance;        // Singleton instance of the dialog instance
        /// <summary>
        /// Set by DisplayDialog and cleared only by Hide. While it is set, further DisplayDialog
        /// calls are dropped, not queued.
        /// </summary>
        private static bool _dialogActive;          // If there a dialog currently active on the screen

        public override void Start()
        {
            base.Start();

            if (_instance == null)
            {
                _instance = this;                   // Grab an instance reference for our static methods
            }
            else
            {
                Debug.LogError("There are multiple DialogMenu's in the scene. That ain't right!");
            }

            _title = transform.Find("TextBox/Title/Text").GetComponent<TextMeshProUGUI>();
            _message = transform.Find("TextBox/Content/Message").GetComponent<TextMeshProUGUI>();

            // Find our buttons and their texts
            Transform positiveButtonTransform = transform.Find("TextBox/Content/Buttons/PositiveButton");
            Transform negativeButtonTransform = transform.Find("TextBox/Content/Buttons/NegativeButton");
            _positiveButton = positiveButtonTransform.GetComponent<Button>();
            _negativeButton = negativeButtonTransform.GetComponent<Button>();
            _positiveText = positiveButtonTransform.Find("Image/Text").GetComponent<TextMeshProUGUI>();
            _negativeText = negativeButtonTransform.Find("Image/Text").GetComponent<TextMeshProUGUI>();

            // Setup navigation
            _menuItems.Add(new List<Selectable> { _positiveButton });
            _menuItems.Add(new List<Selectable> { _negativeButton });
            BuildDefaultNavigation();

            // We default the cursor to the negative button
            _defaultSelectedItem = _negativeButton;
        }

        /// <summary>
        /// Called every frame the menu is active.
        /// </summary>
        public override void Tick()
        {
            if (!_enabled)
            {
                return;
            }

            if (!_shownForOneFrame)
            {
                _shownForOneFrame = true;
                return;
            }

            // Only the authority input can choose in a dialog.
            if (_uiState.AuthorityInput.GetActionDown(Action.Choose)) // Track controller input!
            {
                Confirm();
            }
        }

        /// <summary>
        /// Hides the menu. This method is overridden because we need to reset a static flag upon closing the dialog.
        /// </summary>
        /// <param name="unpause"> Should we also hide the cursor, unpausing the game. </param>
        public override void Hide(bool unpause = true)
        {
            base.Hide(unpause);
            // Cleared after base.Hide, so a callback run after hiding can open a new dialog.
            _dialogActive = false;
        }
        
        /// <summary>
        /// Clears the action calls for the buttons.
        /// </summary>
        private void ClearCalls()
        {
            _positiveCallback = null;
            _negativeCallback = null;
        }

        /// <summary>
        /// Display a dialog menu. 
        /// </summary>
        /// <param name="title"> The title on the top of the dialog </param>
        /// <param name="message"> The message in the center of the dialog.</param>
        /// <param name="positiveText"> The text within the confirm button </param>
        /// <param name="negativeText"> The text within the decline button </param>
        /// <param name="positiveCallback"> What to do when the confirm button is selected </param>
        /// <param name="negativeCallback"> What to do when the decline button is selected</param>
        public static void DisplayDialog(string title, string message, string positiveText, System.Action positiveCallback, string negativeText = "", System.Action negativeCallback = null)
        {
            // We don't want to stack dialogs!
            if (_dialogActive)
            {
                // The dropped dialog's callbacks never run.
                return;
            }
            _dialogActive = true;

            // Update title and message display
            _title.text = title;
            _message.text = message;
            // The positive button is always shown. With a null callback, choosing it only hides
            // the dialog.
            _positiveText.text = positiveText;

            // If we passed in a callback for the positive text, show that button and hook up the callback
            _positiveCallback = positiveCallback;

            // If we passed in a callback for the negative text, show that button and hook up the callback
            if ( (negativeCallback != null) && (negativeText != "") )
            {
                _negativeButton.gameObject.SetActive(true);
                _negativeText.text = negativeText;
                _negativeCallback = negativeCallback;
            }
            else
            {
                _negativeButton.gameObject.SetActive(false);
            }

            _instance.Show();
        }

        /// <summary>
        /// Triggered by the positive button.
        /// </summary>
        private void PositiveButtonPressed()
        {
            _positiveCallback?.Invoke();
        }

        /// <summary>
        /// Triggered by the negative button.
        /// </summary>
        private void NegativeButtonPressed()
        {
            _negativeCallback?.Invoke();
            // Only the negative path shows the previous menu again; after a positive choice, the
            // callback decides what appears next.
            _uiState.PreviousMenu.Pop().Show();
        }

        /// <summary>
        /// Hides the dialog first, then runs the callback matching the selected button.
        /// </summary>
        private void Confirm()
        {
            var SelectedButton = _eventSystem?.currentSelectedGameObject?.GetComponent<Button>();
            if (SelectedButton == null) 
            {
                return;
            }

            // Hiding before the callbacks clears _dialogActive, which a callback needs in order to
            // open another dialog.
            Hide();

            // Check if the player chose any of our menu options
            if (SelectedButton == _positiveButton)
            {
                PositiveButtonPressed();
            } 
            else if (SelectedButton == _negativeButton)
            {
                NegativeButtonPressed();
            }

            // A callback may have opened the next dialog, whose calls stay
            if (!_dialogActive)
            {
                ClearCalls();
            }
        }
    }
}
