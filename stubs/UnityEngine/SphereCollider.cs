// Stand-in for UnityEngine.SphereCollider (Unity engine): a sphere given by center and radius in the object's space.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        private Vector3 _center = Vector3.zero;
        private float _radius = 0.5f;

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

        internal override void BuildShape(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            var point = position + rotation * Vector3.Scale(scale, _center);
            var largest = Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            SetRound(point, point, Mathf.Abs(_radius) * largest);
        }

        internal override void CopyShape(Collider source)
        {
            var other = (SphereCollider)source;
            _center = other._center;
            _radius = other._radius;
        }
    }
}
