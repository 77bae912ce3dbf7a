// Stand-in for UnityEngine.LineRenderer (Unity engine): keeps its two points and colours; nothing is drawn.
using System;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];
        private Color _startColor = Color.white;
        private Color _endColor = Color.white;

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= _positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index " + index + " out of bounds!");
                return;
            }
            _positions[index] = position;
        }

        public void SetColors(Color start, Color end)
        {
            _startColor = start;
            _endColor = end;
        }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            base.CopyFrom(source, remap);
            // A copy keeps the points but not the colours, which start white again, whereas
            // Unity's Instantiate copies both.
            _positions = (Vector3[])((LineRenderer)source)._positions.Clone();
        }
    }
}
