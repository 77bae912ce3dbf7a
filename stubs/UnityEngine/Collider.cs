// Stand-in for UnityEngine.Collider (Unity engine): the base of the physics shapes - enabled, isTrigger and the world bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        // Every collider that exists (prefabs and inactive ones too); Physics filters the live ones.
        internal static readonly List<Collider> All = new List<Collider>();

        internal const int BoxShape = 0;
        internal const int RoundShape = 1;

        // The world poses of the transforms that hold colliders and of their parents, shared between
        // colliders and checked at most once per pass (a fixed step or a query).
        private static readonly Dictionary<Transform, PoseNode> Nodes = new Dictionary<Transform, PoseNode>(ReferenceEqualityComparer.Instance);
        private static int _pass;
        private static int _passesSincePurge;

        internal bool EnabledFlag = true;
        internal bool TriggerFlag;
        private int _index = -1;
        private PoseNode _node;
        private int _nodeVersion = -1;

        // Set when a shape setting (center, size, radius ...) changes.
        internal bool ShapeDirty = true;

        // The shape in world space, kept up to date by Refresh(): a box (Center, Axis0-2, Extents) or a
        // round shape, i.e. the points within Radius of the segment Point0-Point1 (a sphere when they coincide).
        internal int Shape;
        internal Vector3 Center;
        internal Vector3 Axis0;
        internal Vector3 Axis1;
        internal Vector3 Axis2;
        internal Vector3 Extents;
        internal Vector3 Point0;
        internal Vector3 Point1;
        internal float Radius;
        internal Vector3 Min;
        internal Vector3 Max;

        // Set by Physics.Simulate for the colliders that belong to a live rigidbody in that step.
        internal Rigidbody Body;
        internal int BodyStep = -1;

        protected Collider()
        {
            _index = All.Count;
            All.Add(this);
        }

        public bool enabled
        {
            get { return EnabledFlag; }
            set { EnabledFlag = value; }
        }

        public bool isTrigger
        {
            get { return TriggerFlag; }
            set { TriggerFlag = value; }
        }

        // The world-space axis-aligned box around the shape.
        public Bounds bounds
        {
            get
            {
                BeginPass();
                Refresh(false);
                var bounds = new Bounds();
                bounds.SetMinMax(Min, Max);
                return bounds;
            }
        }

        // Takes part in physics: not destroyed, enabled and on an object active in the hierarchy.
        internal bool IsLive
        {
            get { return !IsDestroyed && EnabledFlag && gameObject.activeInHierarchy; }
        }

        // The rigidbody on this object or the nearest parent that has one.
        internal Rigidbody FindAttachedRigidbody()
        {
            for (var t = transform; !ReferenceEquals(t, null); t = t.parent)
            {
                foreach (var c in t.gameObject.Components)
                {
                    var body = c as Rigidbody;
                    if (!ReferenceEquals(body, null) && !body.IsDestroyed)
                        return body;
                }
            }
            return null;
        }

        // Starts a pass: transforms may have moved since the last one. Now and then the poses of
        // destroyed transforms are forgotten.
        internal static void BeginPass()
        {
            _pass++;
            if (++_passesSincePurge < 5000)
                return;
            _passesSincePurge = 0;
            var gone = new List<Transform>();
            foreach (var pair in Nodes)
            {
                if (pair.Key.IsDestroyed)
                    gone.Add(pair.Key);
            }
            foreach (var t in gone)
                Nodes.Remove(t);
        }

        // Brings the world shape up to date for this pass and tells whether the object is active in the
        // hierarchy (when onlyIfActive, an inactive one is left as it was).
        internal bool Refresh(bool onlyIfActive)
        {
            if (_node == null)
                _node = NodeOf(transform);
            _node.Check();
            if (onlyIfActive && !_node.Active)
                return false;
            if (ShapeDirty || _nodeVersion != _node.Version)
            {
                ShapeDirty = false;
                _nodeVersion = _node.Version;
                BuildShape(_node.Position, _node.Rotation, _node.Scale);
            }
            return _node.Active;
        }

        private static PoseNode NodeOf(Transform t)
        {
            PoseNode node;
            if (!Nodes.TryGetValue(t, out node))
            {
                node = new PoseNode(t);
                Nodes.Add(t, node);
            }
            return node;
        }

        // The world pose of a transform (scale taken per axis, as lossyScale) and its activity, rebuilt
        // when its local pose, its parent or the parent's world pose changed.
        private sealed class PoseNode
        {
            public readonly Transform Transform;
            public PoseNode Parent;
            public int ParentVersion;
            public Vector3 LocalPosition;
            public Quaternion LocalRotation;
            public Vector3 LocalScale;
            public Vector3 Position;
            public Quaternion Rotation;
            public Vector3 Scale;
            public bool Active;
            public int Version = -1;
            private int _checkedPass = -1;

            public PoseNode(Transform transform)
            {
                Transform = transform;
            }

            public void Check()
            {
                if (_checkedPass == _pass)
                    return;
                _checkedPass = _pass;
                var parentTransform = Transform.parent;
                PoseNode parent = null;
                if ((object)parentTransform != null)
                {
                    parent = Parent != null && (object)Parent.Transform == parentTransform ? Parent : NodeOf(parentTransform);
                    parent.Check();
                }
                var go = Transform.gameObject;
                Active = go.ActiveSelfFlag && !go.IsDestroyed && (parent == null || parent.Active);
                var localPosition = Transform.localPosition;
                var localRotation = Transform.localRotation;
                var localScale = Transform.localScale;
                if (Version >= 0 && parent == Parent && (parent == null || parent.Version == ParentVersion) &&
                    localPosition.x == LocalPosition.x && localPosition.y == LocalPosition.y && localPosition.z == LocalPosition.z &&
                    localRotation.x == LocalRotation.x && localRotation.y == LocalRotation.y && localRotation.z == LocalRotation.z &&
                    localRotation.w == LocalRotation.w && localScale.x == LocalScale.x && localScale.y == LocalScale.y && localScale.z == LocalScale.z)
                    return;
                Parent = parent;
                LocalPosition = localPosition;
                LocalRotation = localRotation;
                LocalScale = localScale;
                if (parent == null)
                {
                    Position = localPosition;
                    Rotation = localRotation;
                    Scale = localScale;
                }
                else
                {
                    ParentVersion = parent.Version;
                    Position = parent.Position + parent.Rotation * Vector3.Scale(parent.Scale, localPosition);
                    Rotation = parent.Rotation * localRotation;
                    Scale = Vector3.Scale(parent.Scale, localScale);
                }
                Version++;
            }
        }

        internal abstract void BuildShape(Vector3 position, Quaternion rotation, Vector3 scale);

        internal abstract void CopyShape(Collider source);

        protected void SetBox(Vector3 center, Quaternion rotation, Vector3 extents)
        {
            Shape = BoxShape;
            Center = center;
            Axis0 = rotation * Vector3.right;
            Axis1 = rotation * Vector3.up;
            Axis2 = rotation * Vector3.forward;
            Extents = extents;
            var reach = new Vector3(
                Math.Abs(Axis0.x) * extents.x + Math.Abs(Axis1.x) * extents.y + Math.Abs(Axis2.x) * extents.z,
                Math.Abs(Axis0.y) * extents.x + Math.Abs(Axis1.y) * extents.y + Math.Abs(Axis2.y) * extents.z,
                Math.Abs(Axis0.z) * extents.x + Math.Abs(Axis1.z) * extents.y + Math.Abs(Axis2.z) * extents.z);
            Min = center - reach;
            Max = center + reach;
        }

        protected void SetRound(Vector3 point0, Vector3 point1, float radius)
        {
            Shape = RoundShape;
            Point0 = point0;
            Point1 = point1;
            Center = (point0 + point1) * 0.5f;
            Radius = radius;
            var reach = new Vector3(radius, radius, radius);
            Min = Vector3.Min(point0, point1) - reach;
            Max = Vector3.Max(point0, point1) + reach;
        }

        // An Instantiate'd copy gets the settings, not the runtime state (its own registry slot, no contacts).
        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            var other = (Collider)source;
            EnabledFlag = other.EnabledFlag;
            TriggerFlag = other.TriggerFlag;
            CopyShape(other);
            ShapeDirty = true;
        }

        internal override void OnEngineDestroy()
        {
            if (_index < 0)
                return;
            var last = All[All.Count - 1];
            All[_index] = last;
            last._index = _index;
            All.RemoveAt(All.Count - 1);
            _index = -1;
            _node = null;
        }
    }
}
