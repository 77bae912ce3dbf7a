// Stand-in for UnityEngine.Screen (Unity engine): the screen size, which the host may set.
namespace UnityEngine
{
    public sealed class Screen
    {
        private static int _width = 800;
        private static int _height = 480;

        public static int width
        {
            get { return _width; }
        }

        public static int height
        {
            get { return _height; }
        }

        // The host: the size of the device's screen.
        public static void SetResolution(int width, int height)
        {
            _width = width;
            _height = height;
        }
    }
}
