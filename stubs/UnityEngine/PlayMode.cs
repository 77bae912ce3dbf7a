// Stand-in for UnityEngine.PlayMode (Unity engine): which other animation states a Play or CrossFade stops.
namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }
}
