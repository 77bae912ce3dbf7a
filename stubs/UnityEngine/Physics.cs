// Stand-in for UnityEngine.Physics (Unity engine): trigger events between overlapping colliders, raycasts, sphere overlaps and the layer collision matrix.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each fixed step, Simulate advances the step counter, moves every rigidbody under gravity and
    /// gathers the enabled colliders of each body on an active object, stopping at child objects
    /// that carry a body of their own. FindContacts then pairs those moving colliders with each
    /// other and with every other collider, keeping only pairs where at least one side is a
    /// trigger, the layers are not ignored and the shapes overlap. Dispatch compares these pairs
    /// with the previous step's, sending OnTriggerExit for pairs that came apart and OnTriggerEnter
    /// for new ones. Raycasts and sphere overlaps check every collider as either an oriented box or
    /// a segment with a radius.
    /// </summary>
    public sealed class Physics
    {
        private const int LayerCount = 32;
        private const float Parallel = 1e-12f;

        /// <summary>
        /// Gravity is fixed here and cannot be changed, unlike Unity's Physics.gravity, which has
        /// this default but can be set.
        /// </summary>
        private static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);

        // Bit j of IgnoredLayers[i] set: objects on layers i and j do not touch (the host sets the matrix).
        private static readonly int[] IgnoredLayers = new int[LayerCount];

        // The colliders of the live rigidbodies in the current step.
        private static readonly List<Collider> Moving = new List<Collider>();
        private static Vector3[] MovingMin = new Vector3[16];
        private static Vector3[] MovingMax = new Vector3[16];
        private static int[] MovingIgnored = new int[16];
        private static bool[] MovingTrigger = new bool[16];
        private static float[] SortKeys = new float[16];
        private static int[] SortOrder = new int[16];

        // The trigger contacts of the last step and the ones found in this step, keyed by the pair of collider ids.
        private static Dictionary<long, Contact> _contacts = new Dictionary<long, Contact>();
        private static Dictionary<long, Contact> _found = new Dictionary<long, Contact>();
        private static readonly List<Contact> Ended = new List<Contact>();
        private static readonly List<Contact> Begun = new List<Contact>();
        private static int _step;

        private struct Contact
        {
            public long Key;
            public Collider A;
            public Collider B;
            public Rigidbody BodyA;
            public Rigidbody BodyB;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 >= LayerCount || layer2 < 0 || layer2 >= LayerCount)
            {
                Debug.LogError("Layer numbers must be between 0 and 31");
                return;
            }
            if (ignore)
            {
                IgnoredLayers[layer1] |= 1 << layer2;
                IgnoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                IgnoredLayers[layer1] &= ~(1 << layer2);
                IgnoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        #region Fixed step

        // Called by the engine every fixed step: moves the bodies, then sends the trigger events.
        internal static void Simulate(float deltaTime)
        {
            _step++;
            Collider.BeginPass();
            var bodies = Rigidbody.All;
            for (var i = 0; i < bodies.Count; i++)
                bodies[i].Integrate(deltaTime, Gravity);
            FindMoving();
            FindContacts();
            Dispatch();
        }

        private static void FindMoving()
        {
            Moving.Clear();
            var bodies = Rigidbody.All;
            for (var i = 0; i < bodies.Count; i++)
            {
                var body = bodies[i];
                if (body.gameObject.activeInHierarchy)
                    CollectColliders(body.transform, body, true);
            }
        }

        // The colliders on the body's object and below it, down to the objects that have a body of their own.
        private static void CollectColliders(Transform t, Rigidbody body, bool own)
        {
            var go = t.gameObject;
            if (!go.ActiveSelfFlag)
                return;
            var components = go.Components;
            if (!own)
            {
                for (var i = 0; i < components.Count; i++)
                {
                    if (components[i] is Rigidbody && !components[i].IsDestroyed)
                        return;
                }
            }
            for (var i = 0; i < components.Count; i++)
            {
                var collider = components[i] as Collider;
                if (ReferenceEquals(collider, null) || collider.IsDestroyed || !collider.enabled)
                    continue;
                collider.Body = body;
                collider.BodyStep = _step;
                collider.Refresh(false);
                Moving.Add(collider);
            }
            var children = t.Children;
            for (var i = 0; i < children.Count; i++)
                CollectColliders(children[i], body, false);
        }

        // Only pairs with a moving side are tested; the others (the road's places among themselves) never send events.
        // The moving colliders are sorted along the axis where they spread most, so that each other collider is
        // compared with the few near it.
        private static void FindContacts()
        {
            _found.Clear();
            var count = Moving.Count;
            if (count == 0)
                return;
            if (MovingMin.Length < count)
            {
                MovingMin = new Vector3[count * 2];
                MovingMax = new Vector3[count * 2];
                MovingIgnored = new int[count * 2];
                MovingTrigger = new bool[count * 2];
                SortKeys = new float[count * 2];
                SortOrder = new int[count * 2];
            }
            var unionMin = Moving[0].Min;
            var unionMax = Moving[0].Max;
            for (var i = 0; i < count; i++)
            {
                var mover = Moving[i];
                MovingMin[i] = mover.Min;
                MovingMax[i] = mover.Max;
                MovingIgnored[i] = IgnoredLayers[mover.gameObject.layer & (LayerCount - 1)];
                MovingTrigger[i] = mover.TriggerFlag;
                unionMin = Vector3.Min(unionMin, mover.Min);
                unionMax = Vector3.Max(unionMax, mover.Max);
            }
            for (var i = 0; i < count; i++)
            {
                for (var j = i + 1; j < count; j++)
                {
                    var a = Moving[i];
                    var b = Moving[j];
                    // A pair with no trigger on either side gets no contact here, so it never
                    // sends a message, unlike Unity, which sends OnCollisionEnter and
                    // OnCollisionExit for such pairs.
                    if (ReferenceEquals(a.Body, b.Body) || !MovingTrigger[i] && !MovingTrigger[j])
                        continue;
                    if ((MovingIgnored[i] & (1 << (b.gameObject.layer & (LayerCount - 1)))) != 0)
                        continue;
                    Consider(a, b);
                }
            }

            var spread = unionMax - unionMin;
            var axis = spread.x >= spread.y && spread.x >= spread.z ? 0 : spread.y >= spread.z ? 1 : 2;
            var widest = 0f;
            for (var i = 0; i < count; i++)
            {
                SortKeys[i] = MovingMin[i][axis];
                SortOrder[i] = i;
                widest = Math.Max(widest, MovingMax[i][axis] - SortKeys[i]);
            }
            Array.Sort(SortKeys, SortOrder, 0, count);

            var all = Collider.All;
            for (var k = 0; k < all.Count; k++)
            {
                var other = all[k];
                if (other.BodyStep == _step || !other.EnabledFlag || other.IsDestroyed)
                    continue;
                if (!other.Refresh(true))
                    continue;
                var min = other.Min;
                var max = other.Max;
                if (min.x > unionMax.x || unionMin.x > max.x || min.y > unionMax.y || unionMin.y > max.y || min.z > unionMax.z || unionMin.z > max.z)
                    continue;
                float low;
                float high;
                if (axis == 0)
                {
                    low = min.x;
                    high = max.x;
                }
                else if (axis == 1)
                {
                    low = min.y;
                    high = max.y;
                }
                else
                {
                    low = min.z;
                    high = max.z;
                }
                low -= widest;
                var first = 0;
                var last = count;
                while (first < last)
                {
                    var middle = (first + last) / 2;
                    if (SortKeys[middle] < low)
                        first = middle + 1;
                    else
                        last = middle;
                }
                var otherTrigger = other.TriggerFlag;
                var otherLayer = -1;
                for (var n = first; n < count && SortKeys[n] <= high; n++)
                {
                    var i = SortOrder[n];
                    if (!otherTrigger && !MovingTrigger[i])
                        continue;
                    if (min.x > MovingMax[i].x || MovingMin[i].x > max.x || min.y > MovingMax[i].y || MovingMin[i].y > max.y || min.z > MovingMax[i].z || MovingMin[i].z > max.z)
                        continue;
                    if (otherLayer < 0)
                        otherLayer = 1 << (other.gameObject.layer & (LayerCount - 1));
                    if ((MovingIgnored[i] & otherLayer) != 0)
                        continue;
                    Consider(Moving[i], other);
                }
            }
        }

        private static void Consider(Collider a, Collider b)
        {
            if (a.Min.x > b.Max.x || b.Min.x > a.Max.x || a.Min.y > b.Max.y || b.Min.y > a.Max.y || a.Min.z > b.Max.z || b.Min.z > a.Max.z)
                return;
            if (!Overlap(a, b))
                return;
            if (a.GetInstanceID() > b.GetInstanceID())
            {
                var swap = a;
                a = b;
                b = swap;
            }
            var contact = new Contact();
            contact.Key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
            contact.A = a;
            contact.B = b;
            contact.BodyA = a.BodyStep == _step ? a.Body : null;
            contact.BodyB = b.BodyStep == _step ? b.Body : null;
            _found[contact.Key] = contact;
        }

        // Exit for the pairs that came apart, Enter for the new ones; a pair with a collider that is gone
        // (destroyed, disabled, deactivated) is dropped without a message.
        private static void Dispatch()
        {
            Ended.Clear();
            Begun.Clear();
            foreach (var pair in _contacts)
            {
                if (!_found.ContainsKey(pair.Key))
                    Ended.Add(pair.Value);
            }
            foreach (var pair in _found)
            {
                if (!_contacts.ContainsKey(pair.Key))
                    Begun.Add(pair.Value);
            }
            var previous = _contacts;
            _contacts = _found;
            _found = previous;

            foreach (var contact in Ended)
            {
                if (contact.A.IsLive && contact.B.IsLive)
                    Notify(contact, "OnTriggerExit");
            }
            foreach (var contact in Begun)
            {
                if (contact.A.IsLive && contact.B.IsLive)
                    Notify(contact, "OnTriggerEnter");
                else
                    _contacts.Remove(contact.Key);
            }
            Ended.Clear();
            Begun.Clear();
        }

        // Each collider's object hears of the other collider; so does the object of the rigidbody it belongs to.
        private static void Notify(Contact contact, string message)
        {
            Deliver(contact.A.gameObject, contact.B, message);
            if (!ReferenceEquals(contact.BodyA, null) && !contact.BodyA.IsDestroyed && !ReferenceEquals(contact.BodyA.gameObject, contact.A.gameObject))
                Deliver(contact.BodyA.gameObject, contact.B, message);
            Deliver(contact.B.gameObject, contact.A, message);
            if (!ReferenceEquals(contact.BodyB, null) && !contact.BodyB.IsDestroyed && !ReferenceEquals(contact.BodyB.gameObject, contact.B.gameObject))
                Deliver(contact.BodyB.gameObject, contact.A, message);
        }

        private static void Deliver(GameObject target, Collider other, string message)
        {
            if (target.IsDestroyed)
                return;
            foreach (var component in target.Components.ToArray())
            {
                var behaviour = component as MonoBehaviour;
                if (!ReferenceEquals(behaviour, null) && Engine.IsLive(behaviour))
                    Messages.Send(behaviour, message, other, true);
            }
        }

        #endregion

        #region Queries

        public static bool Raycast(Ray ray, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, distance, layerMask);
        }

        // The nearest collider (triggers too) on the layers of the mask that the ray enters within the distance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            var found = false;
            Collider.BeginPass();
            var all = Collider.All;
            for (var i = 0; i < all.Count; i++)
            {
                var collider = all[i];
                float at;
                if (!IsQueried(collider, layerMask) || !Cast(collider, ray, distance, out at))
                    continue;
                if (!found || at < hitInfo.HitDistance)
                {
                    hitInfo = MakeHit(collider, ray, at);
                    found = true;
                }
            }
            return found;
        }

        // Every collider the ray enters within the distance, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            Collider.BeginPass();
            var all = Collider.All;
            for (var i = 0; i < all.Count; i++)
            {
                var collider = all[i];
                float at;
                if (IsQueried(collider, layerMask) && Cast(collider, ray, distance, out at))
                    hits.Add(MakeHit(collider, ray, at));
            }
            // The hits are sorted nearest first, unlike Unity's RaycastAll, which returns them in
            // no set order.
            hits.Sort((h1, h2) => h1.HitDistance.CompareTo(h2.HitDistance));
            return hits.ToArray();
        }

        // Every collider on the layers of the mask that touches the sphere.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var touched = new List<Collider>();
            Collider.BeginPass();
            var all = Collider.All;
            for (var i = 0; i < all.Count; i++)
            {
                var collider = all[i];
                if (!IsQueried(collider, layerMask))
                    continue;
                if (position.x + radius < collider.Min.x || position.x - radius > collider.Max.x ||
                    position.y + radius < collider.Min.y || position.y - radius > collider.Max.y ||
                    position.z + radius < collider.Min.z || position.z - radius > collider.Max.z)
                    continue;
                bool touches;
                if (collider.Shape == Collider.BoxShape)
                    touches = BoxDistanceSq(collider.Extents, ToBoxSpace(collider, position)) <= radius * radius;
                else
                {
                    var reach = radius + collider.Radius;
                    touches = PointSegmentDistanceSq(position, collider.Point0, collider.Point1) <= reach * reach;
                }
                if (touches)
                    touched.Add(collider);
            }
            return touched.ToArray();
        }

        private static bool IsQueried(Collider collider, int layerMask)
        {
            if (!collider.enabled || collider.IsDestroyed)
                return false;
            return (layerMask & (1 << (collider.gameObject.layer & (LayerCount - 1)))) != 0 && collider.Refresh(true);
        }

        private static RaycastHit MakeHit(Collider collider, Ray ray, float distance)
        {
            var hit = new RaycastHit();
            hit.HitCollider = collider;
            hit.HitDistance = distance;
            hit.HitPoint = ray.GetPoint(distance);
            return hit;
        }

        // A ray that starts inside a collider does not hit it (as in Unity).
        private static bool Cast(Collider collider, Ray ray, float maxDistance, out float distance)
        {
            distance = 0f;
            var direction = ray.direction;
            if (maxDistance < 0f || direction == Vector3.zero)
                return false;
            if (collider.Shape == Collider.BoxShape)
                return RayBox(collider, ray.origin, direction, maxDistance, out distance);
            return RayRound(collider.Point0, collider.Point1, collider.Radius, ray.origin, direction, maxDistance, out distance);
        }

        #endregion

        #region Geometry

        // Whether two world shapes overlap (touching counts).
        internal static bool Overlap(Collider a, Collider b)
        {
            if (a.Shape == Collider.BoxShape)
            {
                if (b.Shape == Collider.BoxShape)
                    return BoxBox(a, b);
                return SegmentTouchesBox(a, b.Point0, b.Point1, b.Radius * b.Radius);
            }
            if (b.Shape == Collider.BoxShape)
                return SegmentTouchesBox(b, a.Point0, a.Point1, a.Radius * a.Radius);
            var reach = a.Radius + b.Radius;
            return SegmentSegmentDistanceSq(a.Point0, a.Point1, b.Point0, b.Point1) <= reach * reach;
        }

        private static Vector3 ToBoxSpace(Collider box, Vector3 point)
        {
            var d = point - box.Center;
            return new Vector3(Vector3.Dot(d, box.Axis0), Vector3.Dot(d, box.Axis1), Vector3.Dot(d, box.Axis2));
        }

        private static Vector3 DirectionToBoxSpace(Collider box, Vector3 direction)
        {
            return new Vector3(Vector3.Dot(direction, box.Axis0), Vector3.Dot(direction, box.Axis1), Vector3.Dot(direction, box.Axis2));
        }

        // Squared distance from a point (in the box's space) to a box of the given half sizes.
        private static float BoxDistanceSq(Vector3 extents, Vector3 local)
        {
            var sum = 0f;
            for (var i = 0; i < 3; i++)
            {
                var outside = Math.Abs(local[i]) - extents[i];
                if (outside > 0f)
                    sum += outside * outside;
            }
            return sum;
        }

        // The distance from a point moving along the segment to the box is convex in the segment's
        // parameter, so a golden-section search finds its least value.
        private static bool SegmentTouchesBox(Collider box, Vector3 point0, Vector3 point1, float radiusSq)
        {
            var extents = box.Extents;
            var start = ToBoxSpace(box, point0);
            var end = ToBoxSpace(box, point1);
            if (BoxDistanceSq(extents, start) <= radiusSq || BoxDistanceSq(extents, end) <= radiusSq)
                return true;
            var along = end - start;
            if (along.sqrMagnitude < Parallel)
                return false;
            const float ratio = 0.618034f;
            var low = 0f;
            var high = 1f;
            var x1 = high - ratio * (high - low);
            var x2 = low + ratio * (high - low);
            var f1 = BoxDistanceSq(extents, start + along * x1);
            var f2 = BoxDistanceSq(extents, start + along * x2);
            for (var i = 0; i < 40; i++)
            {
                if (f1 <= radiusSq || f2 <= radiusSq)
                    return true;
                if (f1 > f2)
                {
                    low = x1;
                    x1 = x2;
                    f1 = f2;
                    x2 = low + ratio * (high - low);
                    f2 = BoxDistanceSq(extents, start + along * x2);
                }
                else
                {
                    high = x2;
                    x2 = x1;
                    f2 = f1;
                    x1 = high - ratio * (high - low);
                    f1 = BoxDistanceSq(extents, start + along * x1);
                }
            }
            return f1 <= radiusSq || f2 <= radiusSq;
        }

        // Separating-axis test of two oriented boxes: the 3 + 3 face normals and the 9 edge crossings.
        private static bool BoxBox(Collider a, Collider b)
        {
            var axesA = new[] { a.Axis0, a.Axis1, a.Axis2 };
            var axesB = new[] { b.Axis0, b.Axis1, b.Axis2 };
            var ea = a.Extents;
            var eb = b.Extents;
            var r = new float[3, 3];
            var absR = new float[3, 3];
            for (var i = 0; i < 3; i++)
            {
                for (var j = 0; j < 3; j++)
                {
                    r[i, j] = Vector3.Dot(axesA[i], axesB[j]);
                    absR[i, j] = Math.Abs(r[i, j]) + 1e-6f;
                }
            }
            var t = ToBoxSpace(a, b.Center);
            float ra;
            float rb;
            for (var i = 0; i < 3; i++)
            {
                ra = ea[i];
                rb = eb[0] * absR[i, 0] + eb[1] * absR[i, 1] + eb[2] * absR[i, 2];
                if (Math.Abs(t[i]) > ra + rb)
                    return false;
            }
            for (var j = 0; j < 3; j++)
            {
                ra = ea[0] * absR[0, j] + ea[1] * absR[1, j] + ea[2] * absR[2, j];
                rb = eb[j];
                if (Math.Abs(t[0] * r[0, j] + t[1] * r[1, j] + t[2] * r[2, j]) > ra + rb)
                    return false;
            }
            for (var i = 0; i < 3; i++)
            {
                var i1 = (i + 1) % 3;
                var i2 = (i + 2) % 3;
                for (var j = 0; j < 3; j++)
                {
                    var j1 = (j + 1) % 3;
                    var j2 = (j + 2) % 3;
                    ra = ea[i1] * absR[i2, j] + ea[i2] * absR[i1, j];
                    rb = eb[j1] * absR[i, j2] + eb[j2] * absR[i, j1];
                    if (Math.Abs(t[i2] * r[i1, j] - t[i1] * r[i2, j]) > ra + rb)
                        return false;
                }
            }
            return true;
        }

        private static float PointSegmentDistanceSq(Vector3 point, Vector3 start, Vector3 end)
        {
            var along = end - start;
            var lengthSq = along.sqrMagnitude;
            var s = lengthSq < Parallel ? 0f : Mathf.Clamp01(Vector3.Dot(point - start, along) / lengthSq);
            return (start + along * s - point).sqrMagnitude;
        }

        // Squared distance between the closest points of two segments.
        private static float SegmentSegmentDistanceSq(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            var d1 = q1 - p1;
            var d2 = q2 - p2;
            var r = p1 - p2;
            var a = d1.sqrMagnitude;
            var e = d2.sqrMagnitude;
            var f = Vector3.Dot(d2, r);
            float s;
            float t;
            if (a < Parallel && e < Parallel)
                return r.sqrMagnitude;
            if (a < Parallel)
            {
                s = 0f;
                t = Mathf.Clamp01(f / e);
            }
            else
            {
                var c = Vector3.Dot(d1, r);
                if (e < Parallel)
                {
                    t = 0f;
                    s = Mathf.Clamp01(-c / a);
                }
                else
                {
                    var b = Vector3.Dot(d1, d2);
                    var denominator = a * e - b * b;
                    s = denominator > Parallel ? Mathf.Clamp01((b * f - c * e) / denominator) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f)
                    {
                        t = 0f;
                        s = Mathf.Clamp01(-c / a);
                    }
                    else if (t > 1f)
                    {
                        t = 1f;
                        s = Mathf.Clamp01((b - c) / a);
                    }
                }
            }
            return (p1 + d1 * s - (p2 + d2 * t)).sqrMagnitude;
        }

        private static bool RayBox(Collider box, Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            distance = 0f;
            var o = ToBoxSpace(box, origin);
            var d = DirectionToBoxSpace(box, direction);
            var e = box.Extents;
            if (Math.Abs(o.x) <= e.x && Math.Abs(o.y) <= e.y && Math.Abs(o.z) <= e.z)
                return false;
            var enter = 0f;
            var exit = maxDistance;
            for (var i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < Parallel)
                {
                    if (Math.Abs(o[i]) > e[i])
                        return false;
                    continue;
                }
                var t1 = (-e[i] - o[i]) / d[i];
                var t2 = (e[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    var swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                enter = Math.Max(enter, t1);
                exit = Math.Min(exit, t2);
                if (enter > exit)
                    return false;
            }
            distance = enter;
            return true;
        }

        // A ray against the points within radius of a segment: the two end spheres and the cylinder between.
        private static bool RayRound(Vector3 start, Vector3 end, float radius, Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            distance = 0f;
            var radiusSq = radius * radius;
            if (PointSegmentDistanceSq(origin, start, end) <= radiusSq)
                return false;
            var best = float.PositiveInfinity;
            RaySphere(start, radiusSq, origin, direction, ref best);
            RaySphere(end, radiusSq, origin, direction, ref best);
            var axis = end - start;
            var length = axis.magnitude;
            if (length > 1e-6f)
            {
                var unit = axis / length;
                var m = origin - start;
                var mAlong = Vector3.Dot(m, unit);
                var dAlong = Vector3.Dot(direction, unit);
                var mAcross = m - unit * mAlong;
                var dAcross = direction - unit * dAlong;
                var a = dAcross.sqrMagnitude;
                if (a > Parallel)
                {
                    var b = Vector3.Dot(mAcross, dAcross);
                    var c = mAcross.sqrMagnitude - radiusSq;
                    var discriminant = b * b - a * c;
                    if (discriminant >= 0f)
                    {
                        var t = (-b - (float)Math.Sqrt(discriminant)) / a;
                        var s = mAlong + t * dAlong;
                        if (t >= 0f && s >= 0f && s <= length && t < best)
                            best = t;
                    }
                }
            }
            if (best > maxDistance)
                return false;
            distance = best;
            return true;
        }

        private static void RaySphere(Vector3 center, float radiusSq, Vector3 origin, Vector3 direction, ref float best)
        {
            var m = origin - center;
            var b = Vector3.Dot(m, direction);
            var c = m.sqrMagnitude - radiusSq;
            if (c > 0f && b > 0f)
                return;
            var discriminant = b * b - c;
            if (discriminant < 0f)
                return;
            var t = Math.Max(0f, -b - (float)Math.Sqrt(discriminant));
            if (t < best)
                best = t;
        }

        #endregion
    }
}
