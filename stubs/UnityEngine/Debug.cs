// Stand-in for UnityEngine.Debug: messages go to standard output; lines are not drawn.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            System.Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            System.Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            System.Console.WriteLine("Exception: " + exception);
        }

        /// <summary>
        /// Draws nothing; Unity draws it in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }
    }
}
