// Stand-in for UnityEngine.Transform (Unity engine): the position, rotation and scale hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition = Vector3.zero;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            // Multiplies scales axis by axis and ignores rotation between levels, unlike Unity,
            // which derives lossyScale from the world matrix, so the two differ under a rotated,
            // non-uniformly scaled parent.
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        internal void SetParent(Transform newParent, bool keepWorldPose)
        {
            if (newParent == (object)_parent)
                return;
            for (var t = newParent; t != null; t = t._parent)
            {
                if (t == (object)this)
                    throw new InvalidOperationException("Cannot make " + name + " a child of itself");
            }
            var before = Engine.ActiveSnapshot(gameObject);
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            if (_parent != null)
                _parent.Children.Remove(this);
            _parent = newParent;
            if (_parent != null)
                _parent.Children.Add(this);
            if (keepWorldPose)
            {
                rotation = worldRotation;
                position = worldPosition;
                var parentScale = _parent == null ? Vector3.one : _parent.lossyScale;
                _localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Engine.ApplyActivation(before);
        }

        private static float Divide(float a, float b)
        {
            return Mathf.Approximately(b, 0f) ? a : a / b;
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public Transform Find(string name)
        {
            var current = this;
            foreach (var part in name.Split('/'))
            {
                Transform next = null;
                foreach (var child in current.Children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                    return null;
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t._parent)
            {
                if (t == (object)parent)
                    return true;
            }
            return false;
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            var local = _localPosition + _localRotation * Vector3.Scale(_localScale, position);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var local = _parent == null ? position : _parent.InverseTransformPoint(position);
            var unrotated = Quaternion.Inverse(_localRotation) * (local - _localPosition);
            return new Vector3(Divide(unrotated.x, _localScale.x), Divide(unrotated.y, _localScale.y), Divide(unrotated.z, _localScale.z));
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            LookAt(target.position, worldUp);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var direction = worldPosition - position;
            if (direction.sqrMagnitude < 1e-12f)
                return;
            rotation = Quaternion.LookRotation(direction, worldUp);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            _localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public IEnumerator GetEnumerator()
        {
            // Walks a copy of the child list taken at the start, so reparenting or removing
            // children during the loop changes nothing; Unity's enumerator reads the live children
            // by index.
            return Children.ToArray().GetEnumerator();
        }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            var other = (Transform)source;
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
        }
    }

}
