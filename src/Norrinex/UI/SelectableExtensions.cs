using UnityEngine;
using UnityEngine.UI;

namespace Norrinex.UI
{
    /// <summary>
    /// Helpers for wiring d-pad navigation between UI selectables in code.
    /// </summary>
    public static class SelectableExtensions
    {
        /// <summary>
        /// Utility method to help set up the navigation for a selectable object. You can only set the siblings of a selectable in the editor, so all four cardinal directions must be known and set before
        /// calling this method. 
        /// </summary>
        /// <param name="upSibling"> The selectable that is in the direction of the up arrow on the d-pad. </param>
        /// <param name="downSibling"> The selectable that is in the direction of the down arrow on the d-pad. </param>
        /// <param name="leftSibling"> The selectable that is in the direction of the left arrow on the d-pad. </param>
        /// <param name="rightSibling"> The selectable that is in the direction of the right arrow on the d-pad. </param>
        /// <seealso cref="https://docs.unity3d.com/ScriptReference/UI.Navigation-selectOnUp.html"/>
        public static void AddSiblings(this Selectable selectable, Selectable upSibling = null, Selectable downSibling = null, Selectable leftSibling = null, Selectable rightSibling = null)
        {
            // Explicit mode uses only these four neighbours; a null direction means that direction
            // moves nowhere.
            Navigation nav = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = upSibling,
                selectOnDown = downSibling,
                selectOnLeft = leftSibling,
                selectOnRight = rightSibling
            };

            // Navigation is a struct, so it is replaced whole. Any direction set in the editor is
            // overwritten, including with null.
            selectable.navigation = nav;
        }
    }
}
