// Stand-in for UnityEngine's LineRenderer and Gradient: the line's points, width and colours; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        public float widthMultiplier = 1f;
        public Gradient colorGradient = new Gradient();
        public List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.zero };

        public int positionCount
        {
            get { return positions.Count; }
            set
            {
                while (positions.Count < value) positions.Add(Vector3.zero);
                if (positions.Count > value) positions.RemoveRange(value, positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    [System.Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = new GradientColorKey[0];
    }

    [System.Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
    }
}
