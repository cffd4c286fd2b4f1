// Stand-ins for the engine's art assets: the game ships no art, so each is a blank object, but for the vertices
// a mesh keeps.
namespace UnityEngine
{
    /// <summary>
    /// Holds nothing here; Unity's Sprite has a texture, rect and pivot.
    /// </summary>
    public class Sprite : Object
    {
    }

    /// <summary>Its vertices only; nothing is lit or drawn.</summary>
    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];

        /// <summary>A copy of the vertices, as the engine hands them out; setting copies them in.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])value.Clone(); }
        }

        /// <summary>Nothing is lit, so there are no normals to recompute.</summary>
        public void RecalculateNormals()
        {
        }

        /// <summary>A new mesh with the same vertices, as MeshFilter.mesh makes it.</summary>
        internal Mesh Copy()
        {
            return new Mesh { name = name + " Instance", _vertices = _vertices };
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }
}
