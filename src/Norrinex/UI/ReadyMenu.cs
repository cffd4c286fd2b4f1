/*
 * A per-player three-item menu (name, input, ready) that the owner drives by calling Tick each
 * frame with that player's input state. Awake finds the three button animators and their text
 * labels by child path, and only if all six are found does it fill the item list in that order.
 * Show and Hide switch the enabled flag and the panel animator's Hidden bool. Tick skips the first
 * enabled frame after Show, so input on the frame the menu appears is not acted on. Up and down
 * move a wrapping highlight, and Choose hides the menu and hands control to the owning PlayerSlot
 * according to the highlighted button.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Norrinex.UI
{
    public class ReadyMenu : MonoBehaviour
    {
        public PlayerSlot PlayerSlot;
        public InputMenu InputMenu;

        private LocalizationSingletonComponent _localizationSingleton;

        private Animator _nameButton;
        private Animator _inputButton;
        private Animator _readyButton;
        
        private TextMeshProUGUI _nameButtonText;
        private TextMeshProUGUI _inputButtonText;
        private TextMeshProUGUI _readyButtonText;
        
        /// <summary>
        /// False right after Show; Tick sets it and returns once, so menu input is read only from
        /// the second enabled frame on.
        /// </summary>
        private bool _shownForOneFrame;
        private bool _enabled;

        /// <summary>
        /// Holds the name, input and ready animators in that order; _selectedItem indexes this
        /// list, and Show and Confirm need it filled.
        /// </summary>
        private readonly List<Animator> _menuItems = new List<Animator>();

        private int _selectedItem;

        readonly Color _selectedColor = new Color(1.0F, 0.65F, 0.20F,1.0F);
        
        private CanvasGroup _canvasGroup;
        private Animator _animator;
        
        private void Awake()
        {
            _localizationSingleton = Singleton<LocalizationSingletonComponent>.Instance;
            _canvasGroup = GetComponent<CanvasGroup>();
            _animator = GetComponent<Animator>();
            
            // transform.Find returns null for a missing path, so the chained GetComponent throws
            // NullReferenceException; the catch logs one error and leaves that field and every
            // later one null.
            try
            {
                _nameButton = transform.Find("NameAnchor/NameButton").GetComponent<Animator>();
                _inputButton = transform.Find("InputAnchor/InputButton").GetComponent<Animator>();
                _readyButton = transform.Find("ReadyAnchor/ReadyButton").GetComponent<Animator>();
                
                _nameButtonText = transform.Find("NameAnchor/NameButton/Text").GetComponent<TextMeshProUGUI>();
                _inputButtonText = transform.Find("InputAnchor/InputButton/Text").GetComponent<TextMeshProUGUI>();
                _readyButtonText = transform.Find("ReadyAnchor/ReadyButton/Text").GetComponent<TextMeshProUGUI>();
            }
            catch (NullReferenceException)
            {
                Debug.LogError("Unable to find button component for a mode button on " + gameObject.name + "!");
            }

            // The list is filled only when all six lookups succeeded, so a single missing child
            // leaves the menu with no items.
            if (_nameButton != null &&
                _inputButton != null &&
                _readyButton != null &&
                _nameButtonText != null &&
                _inputButtonText != null &&
                _readyButtonText != null)
            {
                _menuItems.Add(_nameButton);
                _menuItems.Add(_inputButton);
                _menuItems.Add(_readyButton);

                _nameButtonText.text = "Name";
                _inputButtonText.text = "Input";
                _readyButtonText.text = "Ready";
            }

            // Starting from index 0, the wrap makes the three-item menu open with the last item
            // highlighted: 0 becomes -1, which becomes 2 (ready). With fewer than two items
            // nothing changes.
            SelectPrevItem();
        }

        public void Tick(Player player)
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
            
            var state = player.InputState;

            // Up wins over down on the same frame, so at most one move happens per tick. Choose is
            // checked afterwards and on its own, so it confirms the item highlighted after that
            // move.
            if (state.GetActionRepeating(Action.MenuUp))
            {
                SelectPrevItem();
            }
            else
                if (state.GetActionRepeating(Action.MenuDown))
            {
                SelectNextItem();
            }

            if (state.GetActionDown(Action.Choose))
            {
                Confirm();
            }
        }

        private static readonly int Hidden = Animator.StringToHash("Hidden");
        private static readonly int Highlighted = Animator.StringToHash("Highlighted");
        private static readonly int Normal = Animator.StringToHash("Normal");

        public virtual void Show()
        {
            _shownForOneFrame = false;
            
            // The selected index survives Hide, so showing again re-highlights whichever item was
            // last chosen.
            _menuItems[_selectedItem].SetTrigger(Highlighted);
            _animator.SetBool(Hidden, false);
            
            Toggle(true);
        }
        
        public virtual void Hide()
        {
            // Only _enabled and the Hidden animator bool change here; the canvas group keeps its
            // state, and Show resets the one-frame skip.
            _shownForOneFrame = true;
            
            _animator.SetBool(Hidden, true);
            _enabled = false;
        }

        protected virtual void Toggle(bool on)
        {
            _enabled = on;
            _canvasGroup.Toggle(on);
        }

        private void Confirm()
        {
            // The item is captured before Hide. In the input branch the later Show re-enables the
            // menu and restarts the one-frame skip; the name and ready branches leave it hidden.
            var item = _menuItems[_selectedItem];
            Hide();
            
            if (item == _nameButton)
            {
                PlayerSlot.SlotState = PlayerSlot.MenuState.SelectingName;
                PlayerSlot.ShowNameSelectionMenu();
            }
            else if (item == _inputButton)
            {
                PlayerSlot.SlotState = PlayerSlot.MenuState.SelectingInput;
                PlayerSlot.ShowInputSelectionMenu();
                Show();
            }
            else if (item == _readyButton)
            {
                PlayerSlot.SlotState = PlayerSlot.MenuState.Ready;
                PlayerSlot.UpdateReadyState(true);
            }
        }

        private void SelectPrevItem()
        {
            if (_menuItems.Count <= 1)
            {
                return;
            }
            
            // The old item is set back to Normal before the index moves, so only the new item gets
            // the Highlighted trigger.
            _menuItems[_selectedItem].SetTrigger(Normal);

            _selectedItem--;
            if (_selectedItem == -1)
            {
                _selectedItem = _menuItems.Count - 1;
            }

            _menuItems[_selectedItem].SetTrigger(Highlighted);
        }
        
        private void SelectNextItem()
        {
            if (_menuItems.Count <= 1)
            {
                return;
            }
            
            _menuItems[_selectedItem].SetTrigger(Normal);
        
            _selectedItem++;
            if (_selectedItem == _menuItems.Count)
            {
                _selectedItem = 0;
            }
            
            _menuItems[_selectedItem].SetTrigger(Highlighted);
        }
        
    }
}
