// Stand-in for UnityEngine's Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, MaterialPropertyBlock and the editor's Gizmos:
// a renderer keeps its material and whether it is enabled, a mesh filter its mesh; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];
        public Material sharedMaterial;
        [System.NonSerialized] private Material _ownMaterial;

        /// <summary>The renderer's own copy of its shared material, made when first asked for and kept while it stays assigned;
        /// a material set here is shared until it is asked for.</summary>
        public Material material
        {
            get { return OwnCopy.Of(ref sharedMaterial, ref _ownMaterial, m => m.Copy()); }
            set { sharedMaterial = value; }
        }

        /// <summary>The property block it draws with.</summary>
        [System.NonSerialized] internal MaterialPropertyBlock PropertyBlock;

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            PropertyBlock = properties;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>A renderer of a mesh bent by bones; nothing is bent or drawn.</summary>
    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [System.NonSerialized] private Mesh _ownMesh;

        /// <summary>The filter's own copy of its shared mesh, made when first asked for and kept while it stays assigned.</summary>
        public Mesh mesh
        {
            get { return OwnCopy.Of(ref sharedMesh, ref _ownMesh, m => m.Copy()); }
            set { sharedMesh = _ownMesh = value; }
        }
    }

    /// <summary>What Renderer.material and MeshFilter.mesh do: a component that changes a shared asset changes a copy of its own.</summary>
    internal static class OwnCopy
    {
        public static T Of<T>(ref T shared, ref T own, System.Func<T, T> copy) where T : Object
        {
            if (shared != null && shared != own)
            {
                own = copy(shared);
                shared = own;
            }
            return shared;
        }
    }

    /// <summary>Values a renderer draws with in place of its material's, as set.</summary>
    public class MaterialPropertyBlock
    {
        private readonly System.Collections.Generic.Dictionary<int, object> _values = new System.Collections.Generic.Dictionary<int, object>();

        public void SetColor(int nameID, Color value)
        {
            _values[nameID] = value;
        }

        public void SetFloat(int nameID, float value)
        {
            _values[nameID] = value;
        }

        /// <summary>The engine takes a Vector4; the game only passes positions.</summary>
        public void SetVector(int nameID, Vector3 value)
        {
            _values[nameID] = value;
        }

    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    /// <summary>The editor's scene-view drawing; there is no editor, so nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }
}
