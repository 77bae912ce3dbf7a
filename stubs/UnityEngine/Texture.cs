// Stand-in for UnityEngine.Texture (Unity engine): an image's size; no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        private readonly int _width;
        private readonly int _height;

        protected Texture(int width, int height)
        {
            _width = width;
            _height = height;
        }
    }
}
