// Stand-ins for the engine's art assets: the game ships no art, so each is a blank object.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }
}
