/*
 * Base for menu screens. Start registers the menu under its concrete type in the shared UI state
 * and caches the singletons, event system, canvas group and generic control prefabs. Subclasses
 * then build their controls with InstantiateMenuControl and link them with BuildDefaultNavigation.
 * Show and Hide both go through Toggle, which sets the enabled flag and the game's pause state and
 * broadcasts a pause or resume event. Subclasses implement Tick and use _shownForOneFrame to skip
 * the tick right after Show.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

namespace Norrinex.UI
{
    public abstract class MenuController : MonoBehaviour
    {
        private const float DEFAULT_SIGN_TILT = 2f;

        /// <summary>
        /// Set only by Toggle; subclasses check it in Tick to ignore input while the menu is
        /// hidden.
        /// </summary>
        protected bool _enabled;

        protected InputSingletonComponent _inputState;
        protected UIStateSingletonComponent _uiState;
        protected GameStateSingletonComponent _gameState;
        protected LocalizationSingletonComponent _localizationSingleton;

        public bool Enabled
        {
            get { return _enabled; }
        }

        protected EventSystem _eventSystem;
        protected Selectable _defaultSelectedItem;

        protected int _selectedItem;
        /// <summary>
        /// Controls grouped by column, with each inner list ordered top to bottom;
        /// BuildDefaultNavigation reads grid positions from here.
        /// </summary>
        protected List<List<Selectable>> _menuItems = new List<List<Selectable>>();

        protected CanvasGroup _canvasGroup;

        /// <summary>
        /// False right after Show and true after Hide; subclass Tick methods set it to true and
        /// return on the first tick after Show.
        /// </summary>
        protected bool _shownForOneFrame;

        // These reference the prefabs in the resources folder
        // This is because the menu prefabs cannot contain direct references to scene-based game objects
        protected Transform _genericButtonPrefab;
        protected Transform _genericSliderPrefab;
        protected Transform _genericTogglePrefab;
        protected Transform _genericMultiOptionsPrefab;

        public virtual void Start()
        {
            MonoSingleton<UIStateSingletonComponent>.Instance.AllMenus.Add(this.GetType(), this);
            _inputState = MonoSingleton<InputSingletonComponent>.Instance;
            _gameState = MonoSingleton<GameStateSingletonComponent>.Instance;
            _localizationSingleton = Singleton<LocalizationSingletonComponent>.Instance;
            _uiState = MonoSingleton<UIStateSingletonComponent>.Instance;
            _eventSystem = EventSystem.current;
            _canvasGroup = GetComponent<CanvasGroup>();

            _genericButtonPrefab = Resources.Load<Transform>("GenericButton");
            _genericSliderPrefab = Resources.Load<Transform>("GenericSlider");
            _genericTogglePrefab = Resources.Load<Transform>("GenericToggle");
            _genericMultiOptionsPrefab = Resources.Load<Transform>("GenericMultiOptions");


            if (_canvasGroup == null)
            {
                Debug.LogError("Menu " + gameObject.name + " has no CanvasGroup!");
            }
        }
        public abstract void Tick();

        public virtual void Show(bool pause = true)
        {
            _shownForOneFrame = false;
            Toggle(true, pause);
            // Every control is deselected before the default is selected, so no earlier highlight
            // stays on screen; null entries are skipped.
            foreach (var column in _menuItems)
            {
                foreach (var item in column)
                {
                    if (item != null)
                    {
                        item.OnDeselect(null);
                    }
                }
            }
            if (_defaultSelectedItem != null)
            {
                _eventSystem.SetSelectedGameObject(_defaultSelectedItem.gameObject);
                // Calls OnSelect directly with null event data, as well as setting the event
                // system's selection.
                _defaultSelectedItem.OnSelect(null);
            }
        }

        public virtual void Hide(bool unpause = true)
        {
            _shownForOneFrame = true;
            // The flag is inverted: Hide() with its default unpause of true calls Toggle with
            // pause false, which broadcasts ResumeTimeEvent.
            Toggle(false, !unpause);
        }

        protected virtual void Toggle(bool on, bool pause)
        {
            _enabled = on;
            _canvasGroup.Toggle(on);
            // Sets IsPaused and broadcasts an event on every call, even when the state is
            // unchanged.
            _gameState.IsPaused = pause;

            if (pause)
            {
                Singleton<EventManager>.Instance.Broadcast(new PauseTimeEvent());
            }
            else
            {
                Singleton<EventManager>.Instance.Broadcast(new ResumeTimeEvent());
            }
        }
        // Instantiates items and puts them in the array of items 
        // Returns the selectable component in the prefab
        protected Selectable InstantiateMenuControl(Transform prefab, Transform parent, string label = "",
            List<RuntimePlatform> disabledPlatforms = null, int column = 0, float maxSignTilt = DEFAULT_SIGN_TILT)
        {
            // Returns null without creating anything when the current platform is listed or the
            // prefab is missing; such controls never reach _menuItems.
            if (disabledPlatforms != null)
            {
                if (disabledPlatforms.Contains(_gameState.Platform))
                {
                    return null;
                }
            }

            if (prefab == null)
            {
                return null;
            }

            Transform instance = Instantiate(prefab, parent, false);


            // Pass-through sign menu item
            Transform image = instance.Find("Image");
            // Tilts the Image child about the z axis by a random angle in [-maxSignTilt,
            // maxSignTilt] degrees, for example between -2 and 2 with the default.
            if (instance.Find("Image") is RectTransform)
            {
                image.rotation = Quaternion.Euler(Vector3.forward * UnityEngine.Random.Range(-maxSignTilt, maxSignTilt));
            }

            Selectable selectable = instance.GetComponent<Selectable>();
            // A missing column is appended when the out-of-range exception is caught. Only one
            // list is added, so columns must be filled in order, each new index equal to the
            // current column count.
            try
            {
                _menuItems[column].Add(selectable);
            }
            catch (System.ArgumentOutOfRangeException)
            {
                _menuItems.Add(new List<Selectable>());
                _menuItems[column].Add(selectable);
            }

            // An empty label leaves the prefab's text as it is; otherwise the Image/Text child
            // must exist and carry a TextMeshProUGUI.
            if (label == "")
            {
                return selectable;
            }
            instance.Find("Image/Text").GetComponent<TextMeshProUGUI>().text = label;


            return selectable;
        }

        protected void BuildDefaultNavigation()
        {
            if (_menuItems.Count < 1)
            {
                return;
            }

            // Go through each column (x position)
            for (int column = 0; column < _menuItems.Count; column++)
            {
                List<Selectable> columnList = _menuItems[column];
                int columnToTheRight = column + 1, columnToTheLeft = column - 1;

                // Columns on edges will wrap around to other side
                if (columnToTheRight == _menuItems.Count)
                {
                    columnToTheRight = 0;
                }

                if (columnToTheLeft == -1)
                {
                    columnToTheLeft = _menuItems.Count - 1;
                }
                // Go through each element in the column (y position)
                for (int row = 0; row < columnList.Count; row++)
                {
                    // Rows wrap too: in a column of three, row 0 gets row 2 above and row 1 below,
                    // and row 2 gets row 0 below.
                    var rowBelow = row + 1;
                    if (rowBelow == columnList.Count)
                    {
                        rowBelow = 0;
                    }

                    var rowAbove = row - 1;
                    if (rowAbove == -1)
                    {
                        rowAbove = columnList.Count - 1;
                    }

                    // Neighbours are passed as above, below, left, right. A side neighbour is the
                    // control at the same row in the adjacent column, or null when that column is
                    // shorter.
                    columnList[row].AddSiblings(_menuItems[column][rowAbove], _menuItems[column][rowBelow],
                        columnToTheLeft != column && row < _menuItems[columnToTheLeft].Count ? _menuItems[columnToTheLeft][row] : null,
                        columnToTheRight != column && row < _menuItems[columnToTheRight].Count ? _menuItems[columnToTheRight][row] : null);
                } // End row for-loop
            } // End of column for-loop
        }
    }
}
