// Stand-in for NGUI's NGUITools (NGUI UI framework): activation, look-ups, random numbers, and the visibility the host asks about.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    // Activates or deactivates the object together with every object beneath it (as Unity 3 era NGUI does).
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null)
            return;
        go.SetActiveRecursively(state);
    }

    // Activates or deactivates the object alone; its children keep their own flags.
    public static void SetActiveSelf(GameObject go, bool state)
    {
        if (go == null)
            return;
        go.SetActive(state);
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    // The T on the object itself or on its nearest ancestor, or null.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
            return null;
        for (var t = go.transform; t != null; t = t.parent)
        {
            Component found = t.GetComponent(typeof(T));
            if (found != null)
                return (T)found;
        }
        return null;
    }

    // Every T on an object that is active in the hierarchy.
    public static T[] FindActive<T>() where T : Component
    {
        var all = Object.FindObjectsOfType(typeof(T));
        var found = new T[all.Length];
        for (var i = 0; i < all.Length; i++)
            found[i] = (T)all[i];
        return found;
    }

    // A whole number from min to max, both included: RandomRange(1, 5) gives 1, 2, 3, 4 or 5.
    public static int RandomRange(int min, int max)
    {
        if (min == max)
            return min;
        if (min > max)
            return Random.Range(max, min + 1);
        return Random.Range(min, max + 1);
    }

    // Visibility, for the host (it clicks and prints only visible things):
    // a widget is visible when its object is active in the hierarchy, the widget is enabled, and its own alpha and the
    // alpha of every UIPanelAlpha on its object or above it are all above zero (their product is what would be seen).
    public static bool IsVisible(UIWidget widget)
    {
        if (widget == null || !widget.enabled || !widget.gameObject.activeInHierarchy)
            return false;
        return widget.alpha > 0f && PanelAlpha(widget.transform) > 0f;
    }

    // An object with widgets of its own (a label, a sprite) is visible when one of them is visible. An object without
    // one (a button holding its sprite and label as children, a slider) is visible when it is active and at least one
    // widget on an active object beneath it is visible - which also needs every UIPanelAlpha on or above it above zero.
    public static bool IsVisible(GameObject go)
    {
        if (go == null || !go.activeInHierarchy)
            return false;
        var own = go.GetComponents<UIWidget>();
        if (own.Length > 0)
        {
            foreach (var widget in own)
            {
                if (IsVisible(widget))
                    return true;
            }
            return false;
        }
        foreach (var widget in go.GetComponentsInChildren<UIWidget>())
        {
            if (IsVisible(widget))
                return true;
        }
        return false;
    }

    // The product of the UIPanelAlpha alphas on the transform and above it (0 as soon as one of them is 0 or less).
    internal static float PanelAlpha(Transform t)
    {
        var product = 1f;
        for (; t != null; t = t.parent)
        {
            foreach (var panelAlpha in t.GetComponents<UIPanelAlpha>())
            {
                if (panelAlpha.alpha <= 0f)
                    return 0f;
                product *= panelAlpha.alpha;
            }
        }
        return product;
    }

    // The box, in relativeTo's local space, around the widgets on active objects in content (a widget's size is its
    // transform's scale, as in NGUI, centred on its position). False when there is no widget.
    internal static bool CalculateBounds(Transform relativeTo, Transform content, out Vector3 min, out Vector3 max)
    {
        min = Vector3.zero;
        max = Vector3.zero;
        var any = false;
        foreach (var widget in content.gameObject.GetComponentsInChildren<UIWidget>())
        {
            var corners = new List<Vector3>
                {
                    widget.transform.TransformPoint(new Vector3(-0.5f, -0.5f, 0f)),
                    widget.transform.TransformPoint(new Vector3(-0.5f, 0.5f, 0f)),
                    widget.transform.TransformPoint(new Vector3(0.5f, -0.5f, 0f)),
                    widget.transform.TransformPoint(new Vector3(0.5f, 0.5f, 0f))
                };
            foreach (var corner in corners)
            {
                var local = relativeTo.InverseTransformPoint(corner);
                if (!any)
                {
                    min = local;
                    max = local;
                    any = true;
                }
                else
                {
                    min = Vector3.Min(min, local);
                    max = Vector3.Max(max, local);
                }
            }
        }
        return any;
    }
}
