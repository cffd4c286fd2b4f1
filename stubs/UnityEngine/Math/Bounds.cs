// Stand-in for UnityEngine.Bounds (engine math): the members the game calls.
namespace UnityEngine
{
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 center { get; set; }

        public Vector3 extents { get; set; }

        public Vector3 size
        {
            get { return extents * 2f; }
            set { extents = value * 0.5f; }
        }

        public bool Contains(Vector3 point)
        {
            Vector3 d = point - center;
            return Mathf.Abs(d.x) <= extents.x && Mathf.Abs(d.y) <= extents.y && Mathf.Abs(d.z) <= extents.z;
        }
    }
}
