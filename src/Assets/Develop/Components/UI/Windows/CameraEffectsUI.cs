/*
 * Drives four full-screen overlay sprites: a fade, a blood splash and two cinema bars, all
 * invisible after Awake. Every effect goes through TweenAlpha, which cancels the widget's running
 * tween before setting or animating its alpha, so the latest call on a widget wins.
 */
using Holoville.HOTween;
using UnityEngine;

public class CameraEffectsUI : MonoBehaviour
{
    private const float BloodSplashTime = 1f;

    public UISprite Fade;
    public UISprite BloodSplash;
    public UISprite CinemaTop;
    public UISprite CinemaBottom;

    private void Awake()
    {
        Fade.alpha = BloodSplash.alpha = CinemaTop.alpha = CinemaBottom.alpha = 0;
    }

    public void FadeIn(float time)
    {
        TweenAlpha(Fade, 0, time);
    }

    public void FadeOut(float time)
    {
        TweenAlpha(Fade, 1, time);
    }

    public void ShowBloodSplash()
    {
        // Jumps to fully visible before fading, so a repeated hit restarts the splash at full
        // strength.
        BloodSplash.alpha = 1;
        TweenAlpha(BloodSplash, 0, BloodSplashTime);
    }

    public void ShowCinemaEffect(float time)
    {
        TweenAlpha(CinemaTop, 1, time);
        TweenAlpha(CinemaBottom, 1, time);
    }

    public void HideCinemaEffect(float time)
    {
        TweenAlpha(CinemaTop, 0, time);
        TweenAlpha(CinemaBottom, 0, time);
    }

    /// <summary>
    /// A time of zero sets the alpha at once; any other time tweens it independent of
    /// Time.timeScale, so it also plays while the time scale is 0.
    /// </summary>
    private static void TweenAlpha(UIWidget widget, float alpha, float time)
    {
        HOTween.Kill(widget);
        if (Mathf.Approximately(time, 0))
        {
            widget.alpha = alpha;
        }
        else
        {
            HOTween.To(widget, time, new TweenParms().Prop("alpha", alpha).UpdateType(UpdateType.TimeScaleIndependentUpdate));
        }
    }
}
