// Stand-in for NGUI's UISlider (NGUI UI framework): a 0..1 value that tells its listener when it changes.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public delegate void OnValueChange(float val);

    public OnValueChange onValueChange;

    [SerializeField]
    private float _value = 1f;

    // Setting it (the game, or the host dragging the thumb) clamps to 0..1 and calls onValueChange if it changed.
    public float sliderValue
    {
        get { return _value; }
        set
        {
            var clamped = Mathf.Clamp01(value);
            if (clamped == _value)
                return;
            _value = clamped;
            if (onValueChange != null)
                onValueChange(_value);
        }
    }
}
