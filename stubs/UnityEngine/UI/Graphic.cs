// Stand-in for UnityEngine.UI's Graphic, VertexHelper, Image, RawImage, Text and Outline: what they show, as state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public void Clear()
        {
        }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>The object's RectTransform, or null while it has a plain Transform.</summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>Nothing is drawn, so nothing asks for the mesh.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            // Unity adds the rect's quad here; this stub adds nothing.
            vh.Clear();
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Outline : UIBehaviour
    {
        public Vector2 effectDistance = new Vector2(1f, -1f);
    }
}
