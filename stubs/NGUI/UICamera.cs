// Stand-in for NGUI's UICamera (NGUI UI framework): sits on the UI camera's object; the host sends clicks through it.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    // The Camera of the first live (enabled, active, not destroyed) UICamera, or null.
    public static Camera mainCamera
    {
        get
        {
            foreach (var behaviour in Engine.Behaviours)
            {
                var uiCamera = behaviour as UICamera;
                if (uiCamera != null && uiCamera.enabled && uiCamera.gameObject.activeInHierarchy)
                    return uiCamera.camera;
            }
            return null;
        }
    }

    // A tap on the object's collider as NGUI delivers it: OnPress(true), OnPress(false), then OnClick, sent to every
    // script on the object (UIEventListener among them). Returns false (and sends nothing) if the object is missing or
    // inactive. It does not check visibility: ask NGUITools.IsVisible first.
    public static bool Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy)
            return false;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        if (go != null && go.activeInHierarchy)
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        if (go != null && go.activeInHierarchy)
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        return true;
    }
}
