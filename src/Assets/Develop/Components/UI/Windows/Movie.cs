/*
 * Slideshow panel that advances one image per call: it slides the current frame out to the left,
 * swaps in the next texture and slides it from the right to the origin. Show resets the index to
 * -1, so the first step only slides in. Play starts the intro music, shows the panel and schedules
 * the first step half a second later; the next button drives the rest.
 */
using System;
using System.Collections;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public class Movie : PanelWindow
{
    public event Action<Texture2D> FrameShowed;
    public event Action<Movie> MovieEnded;

    public Texture2D[] Images;
    public UITexture Frame;
    public Transform LeftPosition;
    public Transform RightPosition;
    public UIButtonOffset NextButton;

    /// <summary>
    /// With three images, the fourth step slides image 2 out, raises MovieEnded, and leaves the
    /// index at 3, so no new frame loads.
    /// </summary>
    private int _currentIndex;

    private void Awake()
    {
        UIEventListener.Get(NextButton.gameObject).onClick += go => ShowNextFrame();
        Hide(0);
    }

    public override void Show(float time = 0.5f)
    {
        base.Show(0);
        Frame.transform.localPosition = RightPosition.localPosition;
        _currentIndex = -1;
    }

    public void ShowNextFrame()
    {
        StartCoroutine(ShowNextFrameCoroutine());
    }

    public void Play()
    {
        Audio.PlayMusicAudioClip(AudioContainer.Instance.IntroMovieMusic);
        Show();
        this.DelayedStart(ShowNextFrame, 0.5f);
    }

    private IEnumerator ShowNextFrameCoroutine()
    {
        if (_currentIndex >= 0) //not first frame
        {
            yield return
                StartCoroutine(
                    HOTween.To(Frame.transform, 0.2f, "localPosition", LeftPosition.localPosition).WaitForCompletion());
            if (_currentIndex == Images.Count() - 1)
            {
                DoMovieEnded();
            }
        }
        _currentIndex++;
        if (_currentIndex < Images.Count())
        {
            // Jump back to the right so the new image slides in from that side.
            Frame.transform.localPosition = RightPosition.localPosition;
            Frame.mainTexture = Images[_currentIndex];
            yield return
                StartCoroutine(
                    HOTween.To(Frame.transform, 0.2f, "localPosition", Vector3.zero).WaitForCompletion());
        }
    }

    private void DoFrameShowed(Texture2D frame)
    {
        if (FrameShowed != null)
        {
            FrameShowed(frame);
        }
    }

    private void DoMovieEnded()
    {
        if (MovieEnded != null)
        {
            MovieEnded(this);
        }
    }
}
