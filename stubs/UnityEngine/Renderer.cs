// Stand-in for UnityEngine's Renderer and MaterialPropertyBlock: nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
    }

    public class MaterialPropertyBlock
    {
    }
}
