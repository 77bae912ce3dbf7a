// Stand-in for NGUI's UIDraggablePanel (NGUI UI framework): a panel whose content scrolls inside a fixed view.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
    // The axes the content may move along (x: a horizontal strip).
    public Vector3 scale = new Vector3(1f, 0f, 0f);

    // The size of the view the content is seen through, centred where the panel started; zero means the screen.
    public Vector2 viewSize = Vector2.zero;

    // Whether a scroll keeps the content inside the view.
    public bool restrictWithinPanel = true;

    // How far the content has been moved from where the panel started.
    [SerializeField]
    private Vector3 _scrolled = Vector3.zero;

    private Vector2 ViewSize
    {
        get
        {
            if (viewSize.x > 0f && viewSize.y > 0f)
                return viewSize;
            return new Vector2(Screen.width, Screen.height);
        }
    }

    // Scrolls by a part of the view: Scroll(0.3f) shows content 0.3 of a view further right (or down), -0.3f goes back.
    public void Scroll(float delta)
    {
        if (!enabled || !NGUITools.GetActive(gameObject))
            return;
        var size = ViewSize;
        // Moves at once, unlike NGUI, whose Scroll adds wheel momentum.
        MoveRelative(new Vector3(-delta * size.x * scale.x, delta * size.y * scale.y, 0f));
        if (restrictWithinPanel)
            RestrictWithinBounds(true);
    }

    // Moves the content back inside the view if it went past an edge (nothing is animated, so it always moves at once).
    // Content smaller than the view is aligned with the view's left and top edges. Returns whether it moved.
    public bool RestrictWithinBounds(bool instant)
    {
        Vector3 min;
        Vector3 max;
        if (!NGUITools.CalculateBounds(transform, transform, out min, out max))
            return false;
        var size = ViewSize;
        var viewMin = new Vector2(-_scrolled.x - size.x / 2f, -_scrolled.y - size.y / 2f);
        var viewMax = new Vector2(-_scrolled.x + size.x / 2f, -_scrolled.y + size.y / 2f);
        var offset = Vector3.zero;
        if (scale.x != 0f)
            offset.x = Constrain(min.x, max.x, viewMin.x, viewMax.x, false);
        if (scale.y != 0f)
            offset.y = Constrain(min.y, max.y, viewMin.y, viewMax.y, true);
        if (offset.x == 0f && offset.y == 0f)
            return false;
        MoveRelative(offset);
        return true;
    }

    // The move that brings [min, max] inside [viewMin, viewMax]; a short content keeps to the start edge (left or top).
    private static float Constrain(float min, float max, float viewMin, float viewMax, bool fromTop)
    {
        if (max - min <= viewMax - viewMin)
            return fromTop ? viewMax - max : viewMin - min;
        if (min > viewMin)
            return viewMin - min;
        if (max < viewMax)
            return viewMax - max;
        return 0f;
    }

    private void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        _scrolled += relative;
    }
}
