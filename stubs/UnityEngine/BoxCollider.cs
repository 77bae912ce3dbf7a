// Stand-in for UnityEngine.BoxCollider (Unity engine): a box given by center and size in the object's space.
namespace UnityEngine
{
    /// <summary>
    /// Changing center or size flags a rebuild; BuildShape scales both into a world box with
    /// non-negative half-extents.
    /// </summary>
    public class BoxCollider : Collider
    {
        private Vector3 _center = Vector3.zero;
        private Vector3 _size = Vector3.one;

        public Vector3 center
        {
            get { return _center; }
            set
            {
                _center = value;
                ShapeDirty = true;
            }
        }

        public Vector3 size
        {
            get { return _size; }
            set
            {
                _size = value;
                ShapeDirty = true;
            }
        }

        internal override void BuildShape(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            var extents = new Vector3(
                Mathf.Abs(_size.x * scale.x) * 0.5f,
                Mathf.Abs(_size.y * scale.y) * 0.5f,
                Mathf.Abs(_size.z * scale.z) * 0.5f);
            SetBox(position + rotation * Vector3.Scale(scale, _center), rotation, extents);
        }

        internal override void CopyShape(Collider source)
        {
            var other = (BoxCollider)source;
            _center = other._center;
            _size = other._size;
        }
    }
}
