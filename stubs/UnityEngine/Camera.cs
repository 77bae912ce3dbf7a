// Stand-in for UnityEngine.Camera (Unity engine): perspective and orthographic projection between world, viewport and screen, and Camera.main.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const int LayerCount = 32;

        private static readonly List<Camera> All = new List<Camera>();

        private float _fieldOfView = 60f;
        private bool _orthographic;
        private float _orthographicSize = 5f;
        private float _nearClipPlane = 0.3f;
        private float _farClipPlane = 1000f;
        private float[] _layerCullDistances = new float[LayerCount];

        public Camera()
        {
            All.Add(this);
        }

        // The first enabled camera, active in the hierarchy, whose object is tagged "MainCamera".
        public static Camera main
        {
            get
            {
                Camera found = null;
                var foundIndex = -1;
                foreach (var camera in All)
                {
                    if (camera.IsDestroyed || !camera.EnabledFlag)
                        continue;
                    var go = camera.gameObject;
                    if (!go.CompareTag("MainCamera") || !go.activeInHierarchy)
                        continue;
                    if (ReferenceEquals(found, null))
                    {
                        found = camera;
                        continue;
                    }
                    if (foundIndex < 0)
                        foundIndex = Engine.Objects.IndexOf(found.gameObject);
                    var index = Engine.Objects.IndexOf(go);
                    if (index < foundIndex)
                    {
                        found = camera;
                        foundIndex = index;
                    }
                }
                return found;
            }
        }

        public static Camera mainCamera
        {
            get { return main; }
        }

        // Vertical, in degrees.
        public float fieldOfView
        {
            get { return _fieldOfView; }
            set { _fieldOfView = value; }
        }

        public bool orthographic
        {
            get { return _orthographic; }
            set { _orthographic = value; }
        }

        // Half the height of the view, in world units.
        public float orthographicSize
        {
            get { return _orthographicSize; }
            set { _orthographicSize = value; }
        }

        public float nearClipPlane
        {
            get { return _nearClipPlane; }
            set { _nearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return _farClipPlane; }
            set { _farClipPlane = value; }
        }

        public float aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        // One distance per layer (0 = the far clip plane); copied in and out, as in Unity.
        public float[] layerCullDistances
        {
            get { return (float[])_layerCullDistances.Clone(); }
            set
            {
                if (value == null || value.Length != LayerCount)
                {
                    Debug.LogError("Array needs to contain exactly 32 floats for layerCullDistances.");
                    return;
                }
                _layerCullDistances = (float[])value.Clone();
            }
        }

        // x, y in 0..1 from the bottom left of the view; z = the distance along the camera's forward.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var halfHeight = HalfHeightAt(local.z);
            var halfWidth = halfHeight * aspect;
            return new Vector3(0.5f + local.x / (2f * halfWidth), 0.5f + local.y / (2f * halfHeight), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var halfHeight = HalfHeightAt(position.z);
            var halfWidth = halfHeight * aspect;
            var local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        // Pixels from the bottom left of the screen; z = the distance along the camera's forward.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var width = Screen.width > 0 ? Screen.width : 1;
            var height = Screen.height > 0 ? Screen.height : 1;
            return new Vector3(position.x / width, position.y / height, position.z);
        }

        // A ray from the near clip plane through the screen point (parallel to forward when orthographic).
        public Ray ScreenPointToRay(Vector3 position)
        {
            var viewport = ScreenToViewportPoint(position);
            var origin = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, _nearClipPlane));
            if (_orthographic)
                return new Ray(origin, transform.forward);
            return new Ray(origin, origin - transform.position);
        }

        // Half the height of the view at the given distance in front of the camera.
        private float HalfHeightAt(float depth)
        {
            if (_orthographic)
                return _orthographicSize;
            if (Math.Abs(depth) < 1e-6f)
                depth = depth < 0f ? -1e-6f : 1e-6f;
            return depth * Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        // An Instantiate'd copy gets the settings and its own array of cull distances.
        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            var other = (Camera)source;
            EnabledFlag = other.EnabledFlag;
            _fieldOfView = other._fieldOfView;
            _orthographic = other._orthographic;
            _orthographicSize = other._orthographicSize;
            _nearClipPlane = other._nearClipPlane;
            _farClipPlane = other._farClipPlane;
            _layerCullDistances = (float[])other._layerCullDistances.Clone();
        }

        internal override void OnEngineDestroy()
        {
            All.Remove(this);
        }
    }
}
