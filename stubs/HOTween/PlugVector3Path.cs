// Stand-in for HOTween's PlugVector3Path (HOTween tween library): a Vector3 moving along a polyline by arc length.
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
    /// <summary>
    /// Points are joined by straight lines and the position moves along them at an even speed.
    /// HOTween's own path plug-in instead runs a curved path through the points by default.
    /// </summary>
    public class PlugVector3Path
    {
        private readonly Vector3[] _points;
        private readonly float[] _distances;
        private readonly EaseType _easeType;

        public PlugVector3Path(Vector3[] path, EaseType easeType)
        {
            _points = path == null ? new Vector3[0] : (Vector3[])path.Clone();
            _easeType = easeType;
            _distances = new float[_points.Length];
            for (var i = 1; i < _points.Length; i++)
            {
                _distances[i] = _distances[i - 1] + Vector3.Distance(_points[i - 1], _points[i]);
            }
        }

        internal EaseType Ease
        {
            get { return _easeType; }
        }

        internal bool IsValid
        {
            get { return _points.Length > 0; }
        }

        // The point at the given part (0..1) of the path's whole length.
        internal Vector3 GetPoint(float part)
        {
            var last = _points.Length - 1;
            var length = _distances[last];
            if (last == 0 || length <= 0f || part >= 1f)
            {
                return _points[last];
            }
            if (part <= 0f)
            {
                return _points[0];
            }
            var distance = part * length;
            var i = 1;
            while (i < last && _distances[i] < distance)
            {
                i++;
            }
            var segment = _distances[i] - _distances[i - 1];
            var t = segment > 0f ? (distance - _distances[i - 1]) / segment : 1f;
            return Vector3.Lerp(_points[i - 1], _points[i], t);
        }
    }
}
