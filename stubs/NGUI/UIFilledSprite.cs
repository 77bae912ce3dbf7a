// Stand-in for NGUI's UIFilledSprite (NGUI UI framework): a sprite shown only up to a fill amount (a bar).
using UnityEngine;

public class UIFilledSprite : UISprite
{
    [SerializeField]
    private float _fillAmount = 1f;

    // 0 (empty) .. 1 (full).
    public float fillAmount
    {
        get { return _fillAmount; }
        set { _fillAmount = Mathf.Clamp01(value); }
    }
}
