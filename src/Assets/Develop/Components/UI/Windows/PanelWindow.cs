/*
 * Base class for fading UI windows: Show and Hide tween the UIPanelAlpha alpha, or set it directly
 * when time is zero, and track IsVisible.
 */
using Holoville.HOTween;
using UnityEngine;

public abstract class PanelWindow : MonoBehaviour
{
    /// <summary>
    /// Becomes true as soon as Show is called but false only when a Hide fade completes or Hide
    /// runs with zero time.
    /// </summary>
    public bool IsVisible { get; private set; }

    public virtual void Show(float time = 0.5f)
    {      
        // Killing the current tween first stops an unfinished Hide from later setting IsVisible to
        // false through its OnComplete.
        HOTween.Kill(GetComponent<UIPanelAlpha>());       
        if (Mathf.Approximately(time, 0))
        {
            GetComponent<UIPanelAlpha>().alpha = 1;
        }
        else
        {
            HOTween.To(GetComponent<UIPanelAlpha>(), time,
                   new TweenParms().Prop("alpha", 1).UpdateType(UpdateType.TimeScaleIndependentUpdate));
        }
        IsVisible = true;
    }

    public virtual void Hide(float time = 0.5f)
    {
        HOTween.Kill(GetComponent<UIPanelAlpha>());

        if (Mathf.Approximately(time, 0))
        {
            GetComponent<UIPanelAlpha>().alpha = 0;
            IsVisible = false;
        }
        else
        {
            HOTween.To(GetComponent<UIPanelAlpha>(), time, new TweenParms().Prop("alpha", 0).UpdateType(UpdateType.TimeScaleIndependentUpdate).
                    OnComplete(() => IsVisible = false));
        }
    }
}
