// Stand-in for HOTween's easing equations (HOTween tween library): maps a tween's progress 0..1 to its eased progress.
using System;

namespace Holoville.HOTween.Core
{
    internal static class Easing
    {
        internal static float Evaluate(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.Linear:
                    return t;
                case EaseType.EaseOutQuad:
                    return -t * (t - 2f);
                case EaseType.EaseInOutQuad:
                    if (t < 0.5f)
                    {
                        return 2f * t * t;
                    }
                    return -1f + (4f - 2f * t) * t;
                case EaseType.EaseInCubic:
                    return t * t * t;
                case EaseType.EaseOutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                case EaseType.EaseInOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case EaseType.EaseOutCirc:
                    t -= 1f;
                    return (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                default:
                    return t;
            }
        }
    }
}
