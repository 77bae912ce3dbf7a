// Stand-in for NGUI's UISprite (NGUI UI framework): a widget showing one named sprite of an atlas.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField]
    private UIAtlas _atlas;

    [SerializeField]
    private string _spriteName = string.Empty;

    public UIAtlas atlas
    {
        get { return _atlas; }
        set { _atlas = value; }
    }

    public string spriteName
    {
        get { return _spriteName; }
        set { _spriteName = value ?? string.Empty; }
    }
}
