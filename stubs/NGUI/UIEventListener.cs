// Stand-in for NGUI's UIEventListener (NGUI UI framework): turns the OnClick message UICamera sends into a delegate call.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    /// <summary>
    /// Only onClick here, unlike NGUI.
    /// </summary>
    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        var listener = go.GetComponent<UIEventListener>();
        if (listener == null)
            listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    private void OnClick()
    {
        if (onClick != null)
            onClick(gameObject);
    }
}
