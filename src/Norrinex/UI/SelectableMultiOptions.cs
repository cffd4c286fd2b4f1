/*
 * A Selectable that cycles through text options created from the "MultiOption" resource prefab
 * under its "Control" child. Left and right arrow images are turned on once a second option
 * exists. GenerateOption appends options and gives each its list position as its index. The Select
 * overloads change the current option by deactivating the old one and activating the new one.
 * CurrentOption stays null until the first selection call, which always picks option 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Norrinex.UI
{
    public class SelectableMultiOptions : Selectable
    {
        private Image _leftArrow;
        private Image _rightArrow;
        private GameObject _multiOptionPrefab;
        private Transform _multiOptionParent;
        private MultiOption _currentOption;

        private readonly List<MultiOption> _options = new List<MultiOption>();

        /// <summary>
        /// Guards Initialize so it runs once, which lets GenerateOption be called before Start has
        /// run.
        /// </summary>
        private bool _initialized;
        
        public MultiOption CurrentOption => _currentOption;

        protected override void Start()
        {
            base.Start();
            Initialize();
        }

        private void Initialize()
        {
            if (_initialized)
            {
                return;
            }
            
            _multiOptionPrefab = Resources.Load<GameObject>("MultiOption");
            if (_multiOptionPrefab == null)
            {
                Debug.LogError("Missing MultiOption prefab!");
            }

            _multiOptionParent = transform.Find("Control");

            if (_multiOptionParent == null)
            {
                Debug.LogError("Missing parent for MultiOption prefab!");
            }
            
            _leftArrow = _multiOptionParent.Find("LeftArrow").GetComponent<Image>();
            _rightArrow = _multiOptionParent.Find("RightArrow").GetComponent<Image>();

            if (_leftArrow == null ||
                _rightArrow == null)
            {
                Debug.LogError("Unable to find left or right arrow for " + gameObject.name + "!");
            }
            else
            {
                _leftArrow.enabled = false;
                _rightArrow.enabled = false;
            }

            _initialized = true;
        }

        public void GenerateOption(string value)
        {
            Initialize();
            
            GameObject multiOption = Instantiate(_multiOptionPrefab, _multiOptionParent, false);

            if (multiOption != null)
            {
                multiOption.name = value;
                var script = multiOption.GetComponent<MultiOption>();

                if (script != null)
                {
                    // The index is taken from Count before Add, so options are numbered 0, 1, 2…
                    // to match their list positions, and the wrap in Select(bool) depends on that
                    // match.
                    script.AssignValue(value, _options.Count);
                    _options.Add(script);

                    // A single option keeps the arrows hidden. From the second option on they are
                    // shown, and the right arrow is moved to the last sibling so it stays after
                    // every instantiated option.
                    if (_options.Count <= 1)
                    {
                        return;
                    }
                    
                    _leftArrow.enabled = true;
                    _rightArrow.enabled = true;
                    _rightArrow.transform.SetAsLastSibling();
                }
                else
                {
                    Debug.LogError("Unable to get MultiOption script from " + multiOption.name + "!");
                }
            }
            else
            {
                Debug.LogError("Unable to instantiate MultiOption prefab!");
            }
        }

        public void SelectNext()
        {
            Select(true);
        }

        public void SelectPrev()
        {
            Select(false);
        }
        
        private void Select(bool next)
        {
            // With no current option, either direction just activates option 0. This needs at
            // least one generated option, because indexing an empty list throws.
            if (_currentOption == null)
            {
                MultiOption first = _options[0];

                if (first == null)
                {
                    return;
                }
                
                first.Activate(true);
                _currentOption = first;
                return;
            }

            if (_options.Count <= 1)
            {
                return;
            }

            int iterator = 0;

            // With three options, next from index 2 gives 3, which equals Count and wraps to 0;
            // prev from index 0 gives -1, which wraps to 2.
            if (next)
            {
                iterator = _currentOption.Index + 1;
                if (iterator == _options.Count)
                {
                    iterator = 0;
                }
            }
            else
            {
                iterator = _currentOption.Index - 1;
                if (iterator < 0)
                {
                    iterator = _options.Count - 1;
                }
            }
            
            _currentOption.Activate(false);
            _currentOption = _options[iterator];
            _currentOption.Activate(true);
        }

        /// <summary>
        /// If nothing is current, SelectNext first activates option 0. A single option or an
        /// already-current value makes the call a no-op, and with duplicate values Find returns the
        /// first match.
        /// </summary>
        public void Select(string value)
        {
            if (_currentOption == null)
            {
                SelectNext();
            }
            
            if (_options.Count <= 1 ||
                _currentOption.Value == value)
            {
                return;
            }

            MultiOption option = _options.Find(x => x.Value == value);
            if (option != null)
            {
                _currentOption.Activate(false);
                _currentOption = option;
                _currentOption.Activate(true);
            }
            else
            {
                Debug.LogWarning("Tried to access option that doesn't exist: " + value);
            }
        }
        
        /// <summary>
        /// The index is not range-checked, so callers must pass 0 to Count-1.
        /// </summary>
        public void Select(int index)
        {
            if (_currentOption == null)
            {
                SelectNext();
            }
            
            if (_options.Count <= 1 ||
                _currentOption.Index == index)
            {
                return;
            }
            
            _currentOption.Activate(false);
            _currentOption = _options[index];
            _currentOption.Activate(true);
        }
    }
}
