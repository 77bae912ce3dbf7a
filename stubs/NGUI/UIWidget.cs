// Stand-in for NGUI's UIWidget (NGUI UI framework): the base of everything shown on the UI; nothing is drawn, it keeps a color and alpha.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    [SerializeField]
    private Color _color = Color.white;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    // The widget's own alpha (color.a); what a player sees is this times every UIPanelAlpha above it.
    public float alpha
    {
        get { return _color.a; }
        set { _color.a = value; }
    }
}
