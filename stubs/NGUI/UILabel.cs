// Stand-in for NGUI's UILabel (NGUI UI framework): a widget holding a line of text.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField]
    private string _text = string.Empty;

    public string text
    {
        get { return _text; }
        set { _text = value ?? string.Empty; }
    }
}
