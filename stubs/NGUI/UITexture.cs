// Stand-in for NGUI's UITexture (NGUI UI framework): a widget showing a whole texture (the intro movie's frames).
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField]
    private Texture _mainTexture;

    public Texture mainTexture
    {
        get { return _mainTexture; }
        set { _mainTexture = value; }
    }
}
