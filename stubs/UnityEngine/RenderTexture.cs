// Stand-in for UnityEngine's RenderTexture and Graphics: a render texture keeps its size and counts the meshes
// drawn into it; no pixels are kept, as the game reads none back.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1
    }

    public class RenderTexture : Texture
    {
        /// <summary>Where Graphics draws; a camera's target while its OnPostRender runs.</summary>
        public static RenderTexture active;

        public int width = 256;
        public int height = 256;
        public FilterMode filterMode = FilterMode.Bilinear;

        /// <summary>How many meshes have been drawn into it.</summary>
        public int MeshesDrawn { get; internal set; }

        static RenderTexture()
        {
            EngineLoop.Resetting += () => active = null;
        }

        // An asset file's texture, its fields set from the file
        private RenderTexture()
        {
        }

        /// <summary>A new texture of the same size and format.</summary>
        public RenderTexture(RenderTexture other)
        {
            width = other.width;
            height = other.height;
            filterMode = other.filterMode;
        }
    }

    public static class Graphics
    {
        /// <summary>Would draw the texture through the material over the whole active texture; nothing is kept of it.</summary>
        public static void Blit(Texture source, Material mat)
        {
        }

        /// <summary>Draws the mesh into the active texture with the material whose pass was set.</summary>
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
        {
            if (RenderTexture.active != null) RenderTexture.active.MeshesDrawn++;
        }
    }
}
