// Stand-in for UnityEngine's Renderer, MaterialPropertyBlock and the editor's Gizmos: nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MaterialPropertyBlock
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
