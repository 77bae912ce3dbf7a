// Stand-in for UnityEngine.Input (Unity engine): touches, keys and the accelerometer, fed by the host frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Input
    {
        private static Touch[] _touches = new Touch[0];
        private static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();
        private static Vector3 _acceleration = new Vector3(0f, 0f, -1f);

        public static int touchCount
        {
            get { return _touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        public static Vector3 acceleration
        {
            get { return _acceleration; }
        }

        // Down in the frame the key is pressed, not while it stays held.
        public static bool GetKeyDown(KeyCode key)
        {
            return Keys.Contains(key) && !HeldKeys.Contains(key);
        }

        // The host: the touches of the next frame.
        public static void SetTouches(params Touch[] touches)
        {
            _touches = touches;
        }

        // The host: a key held down during the next frame (pressed again each frame it stays held).
        public static void PressKey(KeyCode key)
        {
            Keys.Add(key);
        }

        // The host: how the device is tilted (lasts until changed).
        public static void SetAcceleration(Vector3 value)
        {
            _acceleration = value;
        }

        internal static void EndFrame()
        {
            _touches = new Touch[0];
            HeldKeys.Clear();
            HeldKeys.UnionWith(Keys);
            Keys.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            HeldKeys.Clear();
            _acceleration = new Vector3(0f, 0f, -1f);
        }
    }

    public struct Touch
    {
        private readonly int _fingerId;
        private readonly Vector2 _position;
        private readonly Vector2 _deltaPosition;
        private readonly TouchPhase _phase;

        public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            _fingerId = fingerId;
            _position = position;
            _deltaPosition = deltaPosition;
            _phase = phase;
        }

        public int fingerId
        {
            get { return _fingerId; }
        }

        public Vector2 position
        {
            get { return _position; }
        }

        public TouchPhase phase
        {
            get { return _phase; }
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
