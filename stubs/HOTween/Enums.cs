// Stand-in for HOTween's EaseType, LoopType and UpdateType (HOTween tween library): the choices the game names.
namespace Holoville.HOTween
{
    /// <summary>
    /// Lists fewer eases than HOTween.
    /// </summary>
    public enum EaseType
    {
        Linear,
        EaseOutQuad,
        EaseInOutQuad,
        EaseInCubic,
        EaseOutCubic,
        EaseInOutSine,
        EaseOutCirc
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum UpdateType
    {
        Update,
        TimeScaleIndependentUpdate
    }
}
