// Stand-in for UnityEngine.CapsuleCollider (Unity engine): a capsule given by center, radius, height and direction (0/1/2 = x/y/z).
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        private Vector3 _center = Vector3.zero;
        private float _radius = 0.5f;
        private float _height = 2f;
        private int _direction = 1;

        public Vector3 center
        {
            get { return _center; }
            set
            {
                _center = value;
                ShapeDirty = true;
            }
        }

        public float radius
        {
            get { return _radius; }
            set
            {
                _radius = value;
                ShapeDirty = true;
            }
        }

        public float height
        {
            get { return _height; }
            set
            {
                _height = value;
                ShapeDirty = true;
            }
        }

        public int direction
        {
            get { return _direction; }
            set
            {
                _direction = value;
                ShapeDirty = true;
            }
        }

        internal override void BuildShape(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            var axisIndex = _direction < 0 || _direction > 2 ? 1 : _direction;
            var localAxis = Vector3.zero;
            localAxis[axisIndex] = 1f;
            var axisScale = Mathf.Abs(scale[axisIndex]);
            var sideScale = Mathf.Max(Mathf.Abs(scale[(axisIndex + 1) % 3]), Mathf.Abs(scale[(axisIndex + 2) % 3]));
            var worldRadius = Mathf.Abs(_radius) * sideScale;
            var halfSegment = Mathf.Max(0f, Mathf.Abs(_height) * axisScale * 0.5f - worldRadius);
            var middle = position + rotation * Vector3.Scale(scale, _center);
            var axis = rotation * localAxis;
            SetRound(middle - axis * halfSegment, middle + axis * halfSegment, worldRadius);
        }

        internal override void CopyShape(Collider source)
        {
            var other = (CapsuleCollider)source;
            _center = other._center;
            _radius = other._radius;
            _height = other._height;
            _direction = other._direction;
        }
    }
}
