// Stand-in for UnityEngine.AudioListener (Unity engine): the ears of the scene; pausing it holds every sound.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }
}
