// Stand-in for UnityEngine.AudioClip (Unity engine): a silent sound with a name and a length.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private readonly float _length;

        // The host makes silent placeholder clips: a name and a length in seconds.
        public AudioClip(string name, float length)
        {
            this.name = name;
            _length = length;
        }

        public float length
        {
            get { return _length; }
        }
    }
}
