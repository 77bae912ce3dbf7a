/*
 * Modal message box with three button slots whose visibility is set through each slot's
 * UIPanelAlpha: no buttons for status text, the middle Btn2 for one button, and Btn1 and Btn3 for
 * two. Every Show variant first kills running fades so an unfinished Hide cannot complete and
 * deactivate the box afterwards. A click raises Clicked with the clicked button's label text, so
 * callers match on the labels they set.
 */
using System;
using Holoville.HOTween;
using UnityEngine;

public class MessageBox : MonoBehaviour
{
    public UIImageButton Btn1;
    public UIImageButton Btn2;
    public UIImageButton Btn3;
    public UISprite Background;
    public UISprite Frame;
    public UILabel MessageLabel;

    /// <summary>
    /// Passes the label text of the clicked button, e.g. "Retry" or "Ok"; subscribers stay attached
    /// until they remove themselves.
    /// </summary>
    public event Action<string> Clicked;

    private void Awake()
    {
        UIEventListener.Get(Btn1.gameObject).onClick += DoClicked;
        UIEventListener.Get(Btn2.gameObject).onClick += DoClicked;
        UIEventListener.Get(Btn3.gameObject).onClick += DoClicked;
    }

    private void DoClicked(GameObject button)
    {
        Audio.PlayButtonClick();
        if (Clicked != null)
        {
            Clicked(button.GetComponentInChildren<UILabel>().text);
        }
    }

    public void Show(string message)
    {
        StopTween();
        MessageLabel.alpha = 1;
        MessageLabel.text = message;
        Background.alpha = 1;
        Frame.alpha = 1;
        NGUITools.SetActive(gameObject, true);
        Btn1.GetComponent<UIPanelAlpha>().alpha =
            Btn2.GetComponent<UIPanelAlpha>().alpha =
            Btn3.GetComponent<UIPanelAlpha>().alpha = 0;
    }

    public void Show1Button(string message, string btnName = "Ok")
    {
        StopTween();
        MessageLabel.alpha = 1;
        MessageLabel.text = message;
        Background.alpha = 1;
        Frame.alpha = 1;
        NGUITools.SetActive(gameObject, true);
        Btn1.GetComponent<UIPanelAlpha>().alpha =
            Btn3.GetComponent<UIPanelAlpha>().alpha = 0;
        // The single-button layout uses the middle slot, labelled with btnName, "Ok" by default.
        Btn2.GetComponent<UIPanelAlpha>().alpha = 1;
        Btn2.GetComponentInChildren<UILabel>().text = btnName;
    }

    public void Show2Button(string message, string leftBtnName = "Yes", string rightBtnName = "No")
    {
        StopTween();
        MessageLabel.alpha = 1;
        MessageLabel.text = message;
        Background.alpha = 1;
        Frame.alpha = 1;
        NGUITools.SetActive(gameObject, true);
        Btn1.GetComponent<UIPanelAlpha>().alpha =
            Btn3.GetComponent<UIPanelAlpha>().alpha = 1;
        // Left and right labels default to "Yes" and "No"; callers such as the store window pass
        // their own.
        Btn1.GetComponentInChildren<UILabel>().text = leftBtnName;
        Btn3.GetComponentInChildren<UILabel>().text = rightBtnName;
        Btn2.GetComponent<UIPanelAlpha>().alpha = 0;
    }

    public void Hide(float time = 0.5f)
    {
        // Zero time hides instantly; otherwise every part fades and only the label tween's
        // completion deactivates the object, so the box stays active until the fade ends.
        if (!Mathf.Approximately(time, 0))
        {
            HOTween.To(Background, time, new TweenParms().Prop("alpha", 0).UpdateType(UpdateType.TimeScaleIndependentUpdate));
            HOTween.To(Frame, time, new TweenParms().Prop("alpha", 0).UpdateType(UpdateType.TimeScaleIndependentUpdate));
            HOTween.To(Btn1.GetComponent<UIPanelAlpha>(), time, new TweenParms().Prop("alpha", 0).UpdateType(UpdateType.TimeScaleIndependentUpdate));
            HOTween.To(Btn2.GetComponent<UIPanelAlpha>(), time, new TweenParms().Prop("alpha", 0).UpdateType(UpdateType.TimeScaleIndependentUpdate));
            HOTween.To(Btn3.GetComponent<UIPanelAlpha>(), time, new TweenParms().Prop("alpha", 0).UpdateType(UpdateType.TimeScaleIndependentUpdate));
            HOTween.To(MessageLabel, time, new TweenParms().Prop("alpha", 0).OnComplete(() => NGUITools.SetActive(gameObject, false)).UpdateType(UpdateType.TimeScaleIndependentUpdate));
        }
        else
        {
            Background.alpha = 0;
            Frame.alpha = 0;
            Btn1.GetComponent<UIPanelAlpha>().alpha = 0;
            Btn2.GetComponent<UIPanelAlpha>().alpha = 0;
            Btn3.GetComponent<UIPanelAlpha>().alpha = 0;
            MessageLabel.alpha = 0;
            NGUITools.SetActive(gameObject, false);
        }
    }

    /// <summary>
    /// Called before every Show so a pending Hide fade, and its deactivating callback on
    /// MessageLabel, cannot override the newly shown message.
    /// </summary>
    private void StopTween()
    {
        HOTween.Kill(Background);
        HOTween.Kill(Frame);
        HOTween.Kill(Btn1.GetComponent<UIPanelAlpha>());
        HOTween.Kill(Btn2.GetComponent<UIPanelAlpha>());
        HOTween.Kill(Btn3.GetComponent<UIPanelAlpha>());
        HOTween.Kill(MessageLabel);
    }
}
