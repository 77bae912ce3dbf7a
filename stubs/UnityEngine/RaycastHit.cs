// Stand-in for UnityEngine.RaycastHit (Unity engine): what a ray hit - the collider, the point and the distance.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider HitCollider;
        internal Vector3 HitPoint;
        internal float HitDistance;

        public Collider collider
        {
            get { return HitCollider; }
        }

        public Vector3 point
        {
            get { return HitPoint; }
        }

        public float distance
        {
            get { return HitDistance; }
        }

        // The transform of the rigidbody the collider belongs to, or else of the collider itself.
        public Transform transform
        {
            get
            {
                if (ReferenceEquals(HitCollider, null))
                    return null;
                var body = HitCollider.FindAttachedRigidbody();
                return body != null ? body.transform : HitCollider.transform;
            }
        }
    }
}
