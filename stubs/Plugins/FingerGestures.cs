// Stand-in for FingerGestures (touch gestures plug-in): turns the host's first touch into drag events, once per engine frame.
using System;
using UnityEngine;

public static class FingerGestures
{
    // How far (pixels) a touch must move from where it began before it counts as a drag.
    private const float DragThreshold = 5f;

    private static bool _tracking;
    private static bool _dragging;
    private static int _fingerId;
    private static Vector2 _startPos;
    private static Vector2 _lastPos;
    private static Vector2 _reportedPos;

    static FingerGestures()
    {
        Engine.Tick += Update;
    }

    /// <summary>
    /// Only Up and Down are defined here. FingerGestures' own SwipeDirection also has Left and
    /// Right.
    /// </summary>
    public enum SwipeDirection
    {
        Up,
        Down
    }

    // (fingerPos, startPos): the finger has moved past the threshold from startPos.
    public static event Action<Vector2, Vector2> OnDragBegin;

    // (fingerPos, delta): delta is the movement since the last drag event.
    public static event Action<Vector2, Vector2> OnDragMove;

    // (fingerPos): the dragging finger was lifted.
    public static event Action<Vector2> OnDragEnd;

    private static void Update(float scaledDelta, float unscaledDelta)
    {
        if (Input.touchCount == 0)
        {
            if (_tracking)
            {
                Finish(_lastPos);
            }
            return;
        }
        // Only the first touch is followed here, and there is no mouse input. FingerGestures
        // itself tracks each finger separately.
        var touch = Input.GetTouch(0);
        if (_tracking && (touch.fingerId != _fingerId || touch.phase == TouchPhase.Began))
        {
            Finish(_lastPos);
        }
        switch (touch.phase)
        {
            case TouchPhase.Began:
            case TouchPhase.Moved:
            case TouchPhase.Stationary:
                if (!_tracking)
                {
                    _tracking = true;
                    _dragging = false;
                    _fingerId = touch.fingerId;
                    _startPos = touch.position;
                    _lastPos = touch.position;
                }
                Move(touch.position);
                break;
            case TouchPhase.Ended:
            case TouchPhase.Canceled:
                if (_tracking)
                {
                    if (_dragging)
                    {
                        Move(touch.position);
                    }
                    Finish(touch.position);
                }
                break;
        }
    }

    private static void Move(Vector2 position)
    {
        _lastPos = position;
        if (!_dragging)
        {
            if ((position - _startPos).magnitude > DragThreshold)
            {
                _dragging = true;
                _reportedPos = position;
                try
                {
                    if (OnDragBegin != null) OnDragBegin(position, _startPos);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
        else if (position != _reportedPos)
        {
            var delta = position - _reportedPos;
            _reportedPos = position;
            try
            {
                if (OnDragMove != null) OnDragMove(position, delta);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    private static void Finish(Vector2 position)
    {
        var wasDragging = _dragging;
        _tracking = false;
        _dragging = false;
        if (wasDragging)
        {
            try
            {
                if (OnDragEnd != null) OnDragEnd(position);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
