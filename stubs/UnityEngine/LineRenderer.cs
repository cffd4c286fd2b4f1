// Stand-in for UnityEngine's LineRenderer and Gradient: the line's points, width and colours; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stores the points in a list and draws nothing; an index outside positionCount throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public class LineRenderer : Renderer
    {
        public float widthMultiplier = 1f;
        public Gradient colorGradient = new Gradient();
        private readonly List<Vector3> _positions = new List<Vector3> { Vector3.zero, Vector3.zero };

        public int positionCount
        {
            get { return _positions.Count; }
            set
            {
                while (_positions.Count < value) _positions.Add(Vector3.zero);
                if (_positions.Count > value) _positions.RemoveRange(value, _positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return _positions[index];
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
