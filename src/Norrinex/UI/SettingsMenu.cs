/*
 * Base for settings submenus whose Back action returns to the menu on top of the PreviousMenu
 * stack, or asks first through a dialog when _settingChanged is set. Before the dialog it pushes
 * itself, so the stack holds the parent under this menu. "Yes" pops both and shows the parent,
 * while "Cancel" runs an empty action.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Norrinex.UI
{
    public abstract class SettingsMenu : MenuController
    {
        protected bool _settingChanged;

        protected virtual void BackButton(Button button)
        {
            Hide();

            if (_settingChanged)
            {
                PromptForExitWithoutSaving();
            }
            else
            {
                _uiState.PreviousMenu.Pop().Show();
            }
        }

        private void PromptForExitWithoutSaving()
        {
            _uiState.PreviousMenu.Push(this);
                
            DialogMenu.DisplayDialog("Exit Without Saving", "Exit without saving changes?", "Yes", BackToSettingsParent, "Cancel", () => { });
        }

        private void BackToSettingsParent()
        {
            _uiState.PreviousMenu.Pop();
            _uiState.PreviousMenu.Pop().Show();
        }
    }
}
