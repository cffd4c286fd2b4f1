// Stand-in for UnityEngine.Screen: the game's window, always 1920 x 1080 pixels; fullScreen is kept as state only.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }

        public static bool fullScreen { get; set; } = true;
    }
}
