// Stand-in for UnityEngine.QualitySettings: the quality level in use, of Unity's six default levels (0 Very Low to
// 5 Ultra); the player starts at the highest.
namespace UnityEngine
{
    public static class QualitySettings
    {
        internal const int HIGHEST_LEVEL = 5;
        internal static int Level = HIGHEST_LEVEL;

        static QualitySettings()
        {
            EngineLoop.Resetting += () => Level = HIGHEST_LEVEL;
        }

        public static int GetQualityLevel()
        {
            return Level;
        }
    }
}
