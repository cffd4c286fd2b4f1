// Stand-in for UnityEngine.UI's ScrollRect: its content and scroll position, as state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public float horizontalNormalizedPosition;
    }
}
