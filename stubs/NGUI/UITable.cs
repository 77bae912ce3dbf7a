// Stand-in for NGUI's UITable (NGUI UI framework): lays its children out in rows and columns by the size of their widgets.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    // Children per row; 0 puts every child on one row.
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;

    private void Start()
    {
        Reposition();
    }

    // Places the children left to right, rows going down, each child's widgets just after the previous child's.
    public void Reposition()
    {
        var children = new List<Transform>();
        foreach (Transform child in transform)
        {
            if (!hideInactive || child.gameObject.activeInHierarchy)
                children.Add(child);
        }
        var x = 0f;
        var y = 0f;
        var rowHeight = 0f;
        var inRow = 0;
        foreach (var child in children)
        {
            if (columns > 0 && inRow == columns)
            {
                x = 0f;
                y += rowHeight + padding.y * 2f;
                rowHeight = 0f;
                inRow = 0;
            }
            Vector3 min;
            Vector3 max;
            if (!NGUITools.CalculateBounds(transform, child, out min, out max))
            {
                min = child.localPosition;
                max = child.localPosition;
            }
            var position = child.localPosition;
            position.x += x + padding.x - min.x;
            position.y += -(y + padding.y) - max.y;
            child.localPosition = position;
            x += max.x - min.x + padding.x * 2f;
            rowHeight = Mathf.Max(rowHeight, max.y - min.y);
            inRow++;
        }
    }
}
