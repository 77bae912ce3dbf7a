// Stand-in for UnityEngine.Rigidbody (Unity engine): a body that falls and moves by its velocity unless kinematic; marks its colliders as moving for trigger events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> All = new List<Rigidbody>();

        // Unity's defaults: a mass of 1, no drag, a little angular drag, spin limited to 7 rad/s.
        private const float Mass = 1f;
        private const float AngularDrag = 0.05f;
        private const float MaxAngularVelocity = 7f;

        private bool _isKinematic;
        private bool _useGravity = true;
        private int _index = -1;

        internal Vector3 Velocity;
        internal Vector3 AngularVelocity;
        private Vector3 _acceleration;
        private Vector3 _angularAcceleration;

        public Rigidbody()
        {
            _index = All.Count;
            All.Add(this);
        }

        public bool isKinematic
        {
            get { return _isKinematic; }
            set { _isKinematic = value; }
        }

        public bool useGravity
        {
            get { return _useGravity; }
            set { _useGravity = value; }
        }

        public void AddForce(float x, float y, float z, ForceMode mode)
        {
            Apply(new Vector3(x, y, z), mode, false);
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            Apply(torque, mode, true);
        }

        // A push away from the explosion, fading with distance to nothing at the radius (0 = no fading);
        // upwardsModifier moves the explosion's centre down so that the push lifts more.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            var position = transform.position;
            var distance = Vector3.Distance(position, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius)
                return;
            var centre = explosionPosition - Vector3.up * upwardsModifier;
            var direction = (position - centre).normalized;
            if (direction == Vector3.zero)
                direction = Vector3.up;
            var falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Apply(direction * (explosionForce * falloff), mode, false);
        }

        private void Apply(Vector3 amount, ForceMode mode, bool angular)
        {
            if (_isKinematic)
                return;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse)
                amount = amount / Mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
            {
                if (angular)
                    _angularAcceleration += amount;
                else
                    _acceleration += amount;
            }
            else if (angular)
                AngularVelocity += amount;
            else
                Velocity += amount;
        }

        // One fixed step: inactive and kinematic bodies have no motion of their own; the others fall and move.
        internal void Integrate(float deltaTime, Vector3 gravity)
        {
            if (_isKinematic || !gameObject.activeInHierarchy)
            {
                Velocity = Vector3.zero;
                AngularVelocity = Vector3.zero;
                _acceleration = Vector3.zero;
                _angularAcceleration = Vector3.zero;
                return;
            }
            var acceleration = _acceleration;
            if (_useGravity)
                acceleration += gravity;
            Velocity += acceleration * deltaTime;
            AngularVelocity += _angularAcceleration * deltaTime;
            AngularVelocity *= Mathf.Clamp01(1f - AngularDrag * deltaTime);
            if (AngularVelocity.sqrMagnitude > MaxAngularVelocity * MaxAngularVelocity)
                AngularVelocity = AngularVelocity.normalized * MaxAngularVelocity;
            _acceleration = Vector3.zero;
            _angularAcceleration = Vector3.zero;

            var t = transform;
            if (Velocity != Vector3.zero)
                t.position = t.position + Velocity * deltaTime;
            var spin = AngularVelocity.magnitude;
            if (spin > 0f)
                t.rotation = Quaternion.AngleAxis(spin * deltaTime * Mathf.Rad2Deg, AngularVelocity / spin) * t.rotation;
        }

        // An Instantiate'd copy gets the settings and starts at rest.
        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            var other = (Rigidbody)source;
            _isKinematic = other._isKinematic;
            _useGravity = other._useGravity;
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
        }
    }
}
