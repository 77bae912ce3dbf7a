// Stand-in for UnityEngine.Debug (Unity engine): log lines go to the console, as on a release build.
using System;

namespace UnityEngine
{
    public sealed class Debug
    {
        public static bool isDebugBuild
        {
            // This stub always gives false, unlike Unity, which gives true in the Editor and in
            // development builds.
            get { return false; }
        }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
            Engine.Errors.Add(Convert.ToString(message));
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
            Engine.Errors.Add(exception.ToString());
        }
    }
}
