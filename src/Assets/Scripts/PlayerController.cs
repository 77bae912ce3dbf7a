/*
 * Turns touch and accelerometer input into Shot, Swipe and Shift events. A drag that begins on the
 * player, found by a raycast, moves the player sideways. Other drags produce vertical swipes, or a
 * tap when they go far enough horizontally. Device tilt is averaged over recent fixed steps to
 * give a continuous shift. The place the player stands on decides whether moving and shooting are
 * allowed, and Rebound briefly takes the shift away from the tilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof (Player))]
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// The tilt average covers the last 10 FixedUpdate samples.
    /// </summary>
    private const int AcceleratorSamplesCount = 10;
    private const float MaxMoveThreshold = 0.28f;
    private const float ReboundDelay = 0.3f;

    private const float ThresholdStep = 0.01f;

    private static readonly float SwipeLimitHorizontal = Screen.width*0.01f;

    private readonly Queue<float> _acceleratorValues = new Queue<float>(AcceleratorSamplesCount);

    private float _oldTiltValue;
    private float _lastThreshold;
    private Player _player;

    private float _shiftVelocity = 2.6f;
    private float _swipeLengthHorizontal;
    private float _swipeLengthVectical;
    private float _swipeLimitVertical;
    private Vector2 _startPos;
    private bool _internalMoveEnabled;
    private bool _internalShootEnabled;
    private bool _playerDragMode;

    private bool _accelerometerEnabled;

    private float _beginTouch;

    private Vector2 _touchDownPosition;

    private float _tapMoveTolerance;
    private bool _verticalSwipeDetected;

    /// <summary>
    /// Reads true only when the component and both flags are on. Setting it writes all three, and
    /// toggling enabled also subscribes or unsubscribes the drag handlers through OnEnable and
    /// OnDisable.
    /// </summary>
    public bool Enabled
    {
        get { return enabled && _internalMoveEnabled && _internalShootEnabled; }
        set { _internalShootEnabled = _internalMoveEnabled = enabled = value; }
    }

    public static PlayerController Instance { get; set; }

    public static event Action<Vector2> Shot;
    public static event Action<FingerGestures.SwipeDirection> Swipe;
    public static event Action<float> Shift;

    private bool CheckPlayerDragStart(Vector2 clickPosition)
    {
        Ray ray = Camera.main.ScreenPointToRay(clickPosition);

        // The ray reaches 20 units and tests only the player layer.
        return Physics.Raycast(ray, 20f, (int) Constants.PlayerLayerMask);
    }

    private void FingerGesturesOnDragBegin(Vector2 fingerPos, Vector2 startPos)
    {
        _swipeLengthVectical = 0;
        _swipeLengthHorizontal = 0;
        _startPos = fingerPos;
        _verticalSwipeDetected = false;
        // This is decided once, at the start of the drag, and the rest of the drag follows it.
        _playerDragMode = CheckPlayerDragStart(fingerPos);

        if (_playerDragMode)
        {
            print("Player drag mode");
        }
    }

    private void FingerGesturesOnDragMove(Vector2 fingerPos, Vector2 delta)
    {
        if (!enabled || !_internalMoveEnabled)
        {
            return;
        }

        _swipeLengthHorizontal += delta.x;
        _swipeLengthVectical += delta.y;

        if (_playerDragMode)
        {
            // The running horizontal drag maps to a shift in the range -1 to 1. For example, 100
            // px gives 0.5, and 200 px or more gives 1.
            DoShift(Mathf.Clamp(_swipeLengthHorizontal*0.005f, -1, 1));
        }
        else
        {
            // Example: on a 1080 px tall screen the limit is 54 px. The accumulator is reset after
            // each swipe, so one long drag can fire several swipes.
            if (Mathf.Abs(_swipeLengthVectical) > _swipeLimitVertical)
            {
                if (_swipeLengthVectical > 0)
                {
                    DoSwipe(FingerGestures.SwipeDirection.Up);
                }
                else
                {
                    DoSwipe(FingerGestures.SwipeDirection.Down);
                }
                _swipeLengthVectical = 0f;
                _verticalSwipeDetected = true;
            }
        }
       
    }

    private void FingerGesturesOnDragEnd(Vector2 fingerpos)
    {
        if (!_playerDragMode)
        {
            // The signed horizontal total is compared, so only a rightward drag that produced no
            // vertical swipe counts as a tap at the end position.
            if (_swipeLengthHorizontal >= _swipeLimitVertical && !_verticalSwipeDetected)
            {
                FingerGesturesOnTap(fingerpos);
            }
        }
        else
        {
            _playerDragMode = false;
        }
    }

    private void FingerGesturesOnTap(Vector2 fingerPos)
    {
        // Touch positions are measured from the bottom-left. On a 1000×600 screen, taps with x <
        // 200 and y < 120 are ignored, and so are taps with x > 850.
        if (!enabled || !_internalShootEnabled
            || fingerPos.x < 0.2f*Screen.width && fingerPos.y < 0.2f*Screen.height
            || fingerPos.x > 0.85f*Screen.width)
        {
            return;
        }
        DoShot(fingerPos);
    }

    private void DoShot(Vector2 fingerPos)
    {
        if (Shot != null) Shot(fingerPos);
    }

    private void DoSwipe(FingerGestures.SwipeDirection direction)
    {
        if (Swipe != null) Swipe(direction);
    }

    private void DoShift(float value)
    {
        if (Shift != null) Shift(value);
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }

        // This disables the component until something sets Enabled to true.
        Enabled = false;

        _player = GetComponent<Player>();

        _swipeLimitVertical = Screen.height*0.05f;

        // Tilt sensitivity scales with the stored option. A Tilt of 1 gives 2.6.
        _shiftVelocity = 2.6f*OptionsStorage.Tilt;
        BlockBase.PlaceChanged += BlockBaseOnPlaceChanged;

        _tapMoveTolerance = _swipeLimitVertical;
    }

    private void BlockBaseOnPlaceChanged(BlockBase blockBase, Place place, Mobility player)
    {
        if (player != _player)
        {
            return;
        }
        // Moving is allowed only on Runnable places, while shooting is allowed on Runnable or
        // Swimmable ones. Events for other mobilities are ignored.
        _internalMoveEnabled = place.Kind == Place.Type.Runnable;
        _internalShootEnabled = place.Kind == Place.Type.Runnable || place.Kind == Place.Type.Swimmable;
    }

    private void FixedUpdate()
    {
        if (!_accelerometerEnabled || !_internalMoveEnabled || _playerDragMode)
        {
            return;
        }

        // Example: acceleration.y = -0.2 with a factor of 2.6 gives 0.52, and the result is
        // clamped to the range -1 to 1.
        float value = _accelerometerEnabled
                ? Mathf.Clamp(-Input.acceleration.y*_shiftVelocity, -1, 1)
                : 0f;
        _acceleratorValues.Enqueue(value);

        while (_acceleratorValues.Count > AcceleratorSamplesCount)
        {
            _acceleratorValues.Dequeue();
        }

        var average = _acceleratorValues.Average();

        // A Shift is raised only when the average actually changes, which keeps listeners from
        // getting repeats on every step.
        if (Mathf.Approximately(average, _oldTiltValue))
        {
            return;
        }

        DoShift(average);
        _oldTiltValue = average;
    }

    private void OnDisable()
    {
        FingerGestures.OnDragMove -= FingerGesturesOnDragMove;
        FingerGestures.OnDragBegin -= FingerGesturesOnDragBegin;

        FingerGestures.OnDragEnd -= FingerGesturesOnDragEnd;
    }

    private void OnEnable()
    {
        FingerGestures.OnDragMove += FingerGesturesOnDragMove;
        FingerGestures.OnDragBegin += FingerGesturesOnDragBegin;

        FingerGestures.OnDragEnd += FingerGesturesOnDragEnd;
    }
    private void OnDestroy()
    {
        BlockBase.PlaceChanged -= BlockBaseOnPlaceChanged;
    }

    private void Update()
    {
        if (_player == null)
        {
            return;
        }

        if (_internalShootEnabled)
        {
            if (Input.touchCount > 0)
            {
                // Only the first touch is used. A touch that moves less than 5% of the screen
                // height between Began and Ended counts as a tap, in addition to the drag path.
                var touch = Input.GetTouch(0);

                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        _touchDownPosition = touch.position;
                        break;
                    case TouchPhase.Ended:
                        if (Vector2.Distance(_touchDownPosition, touch.position) < _tapMoveTolerance)
                        {
                            FingerGesturesOnTap(touch.position);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The player is pushed to the side away from the boulder, and a centre of 0 gives a shift of
    /// 0. After ReboundDelay the shift goes back to the current tilt. After twice that delay tilt
    /// input resumes, with the samples cleared so the pre-rebound average is not reused.
    /// </summary>
    public void Rebound(float boulderCenter)
    {
        _accelerometerEnabled = false;
        _swipeLengthHorizontal = 0;
        _player.Shift(-Math.Sign(boulderCenter), ReboundDelay);
        this.DelayedStart(() => { _player.Shift(Mathf.Clamp(-Input.acceleration.y*_shiftVelocity, -1, 1), ReboundDelay); },
            ReboundDelay);
        this.DelayedStart(() =>
        {
            _accelerometerEnabled = true;
            _acceleratorValues.Clear();
        }, ReboundDelay*2);
    }

    /// <summary>
    /// Puts the input state back for a new run: tilt is on, the samples and drag totals are
    /// cleared, and the player is centred.
    /// </summary>
    public void Init()
    {
        _accelerometerEnabled = true;
        _swipeLengthHorizontal = _lastThreshold = 0;
        _acceleratorValues.Clear();
        _player.Shift(0, 0);
    }
}
