// Stand-in for UnityEngine.AnimationEvent (Unity engine): a method called by name when a clip's playback passes a time.
namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time { get; set; }

        public string functionName { get; set; }

        public string stringParameter { get; set; }
    }
}
