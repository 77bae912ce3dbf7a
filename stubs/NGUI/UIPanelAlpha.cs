// Stand-in for NGUI's UIPanelAlpha (NGUI UI framework): the alpha of a whole window, multiplied into every widget on it and beneath it.
using UnityEngine;

public class UIPanelAlpha : MonoBehaviour
{
    // Tweened by the game (HOTween "alpha"); at 0 nothing on or under this object is visible (see NGUITools.IsVisible).
    public float alpha = 1f;
}
