/*
 * Toggle that flips its state on click, plays the click sound and reports the new state through
 * Clicked; setting Enabled only redraws it, without raising the event.
 */
using System;
using UnityEngine;

public class RadioButton : MonoBehaviour
{
    private bool _enabled;
    private UISprite _offSprite;
    private UISprite _onSprite;

    private const string OffSpriteName = "RadioButtonOff";
    private const string OnSpriteName = "RadioButtonOn";

    public bool Enabled
    {
        get { return _enabled; }
        set
        {
            _enabled = value;
            Init();
        }
    }

    public event Action<bool> Clicked;

    private void Awake()
    {
        _onSprite = transform.FindChildRecursively("OnSprite").GetComponent<UISprite>();
        _offSprite = transform.FindChildRecursively("OffSprite").GetComponent<UISprite>();

        UIEventListener.Get(gameObject).onClick += OnButtonClick;
    }

    private void Init()
    {
        // The two sprites swap names: when enabled, OnSprite shows RadioButtonOn and OffSprite
        // shows RadioButtonOff, and when disabled this is reversed.
        _onSprite.spriteName = _enabled ? OnSpriteName : OffSpriteName;
        _offSprite.spriteName = _enabled ? OffSpriteName : OnSpriteName;
    }

    private void OnButtonClick(GameObject go)
    {
        Audio.PlayButtonClick();
        // The state flips before Init and the event, so listeners receive the new value.
        _enabled = !_enabled;
        Init();

        if (Clicked != null)
        {
            Clicked(_enabled);
        }
    }
}
