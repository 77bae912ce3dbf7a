// Stand-in for UnityEngine.Bounds (Unity engine math): only the members the game calls.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Bounds, there is no constructor, min, max, Contains or Encapsulate.
    /// </summary>
    public struct Bounds
    {
        private Vector3 _center;
        private Vector3 _extents;

        public Vector3 center
        {
            get { return _center; }
            set { _center = value; }
        }

        public Vector3 size
        {
            get { return _extents * 2f; }
            set { _extents = value * 0.5f; }
        }

        public Vector3 extents
        {
            get { return _extents; }
            set { _extents = value; }
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            _extents = (max - min) * 0.5f;
            _center = min + _extents;
        }

        public override string ToString()
        {
            return "Center: " + _center + ", Extents: " + _extents;
        }
    }
}
