// Stand-in for UnityEngine.Application: the platform the player runs on, and quitting (which ends the host).
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer,
        PS4,
        XboxOne,
        Switch
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }
    }
}
