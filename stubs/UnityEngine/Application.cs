// Stand-in for UnityEngine.Application (Unity engine): level loading through the scenes the host registered.
namespace UnityEngine
{
    public sealed class Application
    {
        internal static string LoadedLevel = string.Empty;

        public static string loadedLevelName
        {
            get { return LoadedLevel; }
        }

        public static int targetFrameRate { get; set; }

        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name);
        }
    }
}
