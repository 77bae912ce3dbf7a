/*
 * Positions and aims the camera each frame by smoothing toward offsets taken from the player's
 * transform. A table of coefficient pairs supplies those offsets, and setting
 * CurrentCameraViewType picks an entry; most view types tween between entries with HOTween. Player
 * events drive the view changes: death, swimming, running, falling and crouching. LateUpdate reads
 * the chosen coefficients, or their tweened values, and turns them into a smoothed camera position
 * and look-at point. Only the tween into ThirdPerson raises CameraViewChanged, and only once that
 * tween ends.
 */
using System;
using Holoville.HOTween;
using UnityEngine;

public class PlayerCameraTracker : MonoBehaviour
{
    private const string PlayerTag = "Player";
    /// <summary>
    /// HOTween writes to this field by its name string, so renaming it breaks the tweens. It stays
    /// equal to the target entry once a tween ends.
    /// </summary>
    [HideInInspector] public Vector3 AnimatedLookAt;
    [HideInInspector] public Vector3 AnimatedPosition;
    public Player Player;
    private bool _animationMode;
    /// <summary>
    /// A struct copy of one table entry, so writing to it in LateUpdate never changes the static
    /// table. Its x component is the SmoothDamp time, y is the offset along the player's up and z
    /// is the offset along the player's forward.
    /// </summary>
    private CameraTrackingCoeffs _cameraTracker;
    private Vector3 _cameraVelocity;
    private CameraViewType _currentCameraViewType;
    private Vector3 _lookAtPosition;
    private Vector3 _lookAtVelocity;
    private bool _rotate;
    private Vector3 _position;

    /// <summary>
    /// Example, entry 0: the camera damps over 0.5 s toward 3.5 units up and 0 forward, and looks
    /// at a point 3.1 up and 1.0 forward with 0.3 s damping. Entries 3 and 4 hold equal values.
    /// </summary>
    private static readonly CameraTrackingCoeffs[] CameraTrackingMode = new[]
    {
        new CameraTrackingCoeffs {Position = new Vector3(0.5f, 3.5f, 0.0f), LookAt = new Vector3(0.3f, 3.1f, 1.0f)},
        new CameraTrackingCoeffs {Position = new Vector3(0.2f, 0.5f, -1.0f), LookAt = new Vector3(0.2f, 0.5f, 1.0f)},
        new CameraTrackingCoeffs {Position = new Vector3(0, 1.496f, 0.645f), LookAt = new Vector3(0f, 1.45f, 1f)},
        new CameraTrackingCoeffs {Position = new Vector3(0.3f, 3.5f, -5f), LookAt = new Vector3(0.3f, 3.1f, 1.5f)},
        new CameraTrackingCoeffs {Position = new Vector3(0.3f, 3.5f, -5f), LookAt = new Vector3(0.3f, 3.1f, 1.5f)},
        new CameraTrackingCoeffs {Position = new Vector3(0.3f, 2.5f, 0.5f), LookAt = new Vector3(0.3f, 2.4f, 2f)},
        new CameraTrackingCoeffs {Position = new Vector3(0.3f, 1, 0), LookAt = new Vector3(0.1f, 0f, 1f)},
        new CameraTrackingCoeffs {Position = new Vector3(0.3f, 2, -1), LookAt = new Vector3(0.1f, 1f, 2f)},
        new CameraTrackingCoeffs {Position = new Vector3(1f, 1f, 0), LookAt = new Vector3(1f, 0, 0)}
    };

    public static event Action<CameraViewType> CameraViewChanged;

    public CameraViewType CurrentCameraViewType
    {
        get { return _currentCameraViewType; }
        set
        {
            // The field is assigned before any branch runs, so the ThirdPerson tween's completion
            // handler assigns it a second time with the same value.
            _currentCameraViewType = value;
            switch (value)
            {
                case CameraViewType.ThirdPerson:
                    // The start values are taken from the old coefficients before _cameraTracker
                    // is replaced, so the tween starts where the camera is now.
                    DeltaPosition = Vector3.zero;
                    AnimatedPosition = _cameraTracker.Position;
                    AnimatedLookAt = _cameraTracker.LookAt;
                    _cameraTracker = CameraTrackingMode[0];
                    HOTween.To(this, 1f, new TweenParms()
                        .Prop("AnimatedPosition", CameraTrackingMode[0].Position)
                        .OnComplete(OnTweeningTo3RdModeComplete)
                        .Ease(EaseType.EaseInOutSine));

                    HOTween.To(this, 1f, new TweenParms()
                        .Prop("AnimatedLookAt", CameraTrackingMode[0].LookAt)
                        .Ease(EaseType.EaseInOutSine));
                    _animationMode = true;
                    _rotate = false;
                    break;
                case CameraViewType.ThirdPersonStatic:
                    // The static modes switch instantly, with no tween, and turn animation mode
                    // off.
                    _cameraTracker = CameraTrackingMode[3];
                    _animationMode = false;
                    _rotate = false;
                    break;
                case CameraViewType.ThirdPersonStaticAfterPit:
                    _cameraTracker = CameraTrackingMode[4];
                    _animationMode = false;
                    _rotate = false;
                    break;
                case CameraViewType.Attack:
                    AnimatedPosition = _cameraTracker.Position;
                    AnimatedLookAt = _cameraTracker.LookAt;
                    _cameraTracker = CameraTrackingMode[5];
                    HOTween.To(this, 1f, new TweenParms()
                        .Prop("AnimatedPosition", CameraTrackingMode[5].Position)
                        .Ease(EaseType.EaseInOutSine));

                    HOTween.To(this, 1f, new TweenParms()
                        .Prop("AnimatedLookAt", CameraTrackingMode[5].LookAt)
                        .Ease(EaseType.EaseInOutSine));

                    _animationMode = true;
                    _rotate = false;
                    break;
                // ThirdPersonUp and Swim use shorter 0.3 s tweens and leave _rotate unchanged.
                case CameraViewType.ThirdPersonUp:
                    AnimatedPosition = _cameraTracker.Position;
                    AnimatedLookAt = _cameraTracker.LookAt;
                    _cameraTracker = CameraTrackingMode[6];
                    HOTween.To(this, 0.3f, new TweenParms()
                        .Prop("AnimatedPosition", CameraTrackingMode[6].Position)
                        .Ease(EaseType.EaseInOutSine));

                    HOTween.To(this, 0.3f, new TweenParms()
                        .Prop("AnimatedLookAt", CameraTrackingMode[6].LookAt)
                        .Ease(EaseType.EaseInOutSine));
                    _animationMode = true;
                    break;
                case CameraViewType.Swim:
                    AnimatedPosition = _cameraTracker.Position;
                    AnimatedLookAt = _cameraTracker.LookAt;
                    _cameraTracker = CameraTrackingMode[7];
                    HOTween.To(this, 0.3f, new TweenParms()
                        .Prop("AnimatedPosition", CameraTrackingMode[7].Position)
                        .Ease(EaseType.EaseInOutSine));

                    HOTween.To(this, 0.3f, new TweenParms()
                        .Prop("AnimatedLookAt", CameraTrackingMode[7].LookAt)
                        .Ease(EaseType.EaseInOutSine));

                    _animationMode = true;
                    break;
                case CameraViewType.Die:
                    AnimatedPosition = _cameraTracker.Position;
                    AnimatedLookAt = _cameraTracker.LookAt;
                    _cameraTracker = CameraTrackingMode[8];
                    HOTween.To(this, 0.3f, new TweenParms()
                        .Prop("AnimatedPosition", CameraTrackingMode[8].Position)
                        .Ease(EaseType.EaseInOutSine));

                    HOTween.To(this, 0.3f, new TweenParms()
                        .Prop("AnimatedLookAt", CameraTrackingMode[8].LookAt)
                        .Ease(EaseType.EaseInOutSine));

                    _animationMode = true;
                    _rotate = true;
                    // DeltaPosition is reset, then tweened to 10 units straight up over 10 s.
                    // LateUpdate adds it after smoothing, so the rise is not damped.
                    DeltaPosition = Vector3.zero;
                    HOTween.To(this, 10f, "DeltaPosition", new Vector3(0f, 10f, 0f));
                    break;
                // FirstPerson and any unlisted value land here and snap to entry 2 without a
                // tween.
                default:
                    _animationMode = false;
                    _rotate = false;
                    _cameraTracker = CameraTrackingMode[2];
                    break;
            }
        }
    }

    public static bool Enabled { get; set; }
    public static PlayerCameraTracker Instance { get; private set; }

    /// <summary>
    /// This is a singleton: a second instance throws. The Player reference must already be set,
    /// because the event subscriptions read it.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            throw new InvalidOperationException("Must be unique!");
        }

        Player.Crouched += PlayerCrouched;
        Player.Crouching += PlayerCrouching;
        Player.Falling += PlayerFall;
        Player.Runned += PlayerRun;
        Player.Swimming += PlayerSwim;
        Player.Died += PlayerOnDied;
        Enabled = true;

        // The overwrite manager lets a newer tween on the same property take over from a running
        // one when view changes follow each other quickly.
        HOTween.EnableOverwriteManager();

        _cameraTracker = CameraTrackingMode[2];
        AnimatedPosition = _cameraTracker.Position;
        AnimatedLookAt = _cameraTracker.LookAt;

    }

    private void PlayerOnDied()
    {
        CurrentCameraViewType = CameraViewType.Die;
    }

    private void PlayerSwim()
    {
        CurrentCameraViewType = CameraViewType.Swim;
    }

    /// <summary>
    /// Switches to ThirdPerson on a run, unless it is already the view or the player has just left
    /// a crouch.
    /// </summary>
    private void PlayerRun()
    {
        if (CurrentCameraViewType != CameraViewType.ThirdPerson
            && Player.PrevState != Player.PlayerState.Crouch)
        {
            CurrentCameraViewType = CameraViewType.ThirdPerson;
        }
    }

    private void LateUpdate()
    {
        // With no current block there is no reference frame, so the camera keeps its last
        // transform.
        if (Player.Block == null)
        {
            return;
        }

        if (_rotate)
        {
            transform.Rotate(0f, 10f*Time.deltaTime, 0f);
        }
        Vector3 referenceCenter;
        // The reference point lies on the player's parent-space track at the player's z. Its
        // height is dropped except while the player is falling, when the camera also follows the
        // player's y.
        if(Player.State != Player.PlayerState.Fall)
            referenceCenter = Player.transform.parent.TransformPoint(new Vector3(0, 0, Player.transform.localPosition.z));
        else
            referenceCenter = Player.transform.parent.TransformPoint(new Vector3(0, Player.transform.localPosition.y, Player.transform.localPosition.z));

        if (_animationMode)
        {
            // During a tween the animated values replace the coefficients on every frame. Once the
            // tween is over, the copy keeps the final values.
            _cameraTracker.Position = AnimatedPosition;
            _cameraTracker.LookAt = AnimatedLookAt;
        }

        // Example, entry 2: the x of 0 gives near-immediate following, with a target 1.496 up and
        // 0.645 forward.
        _position = Vector3.SmoothDamp(_position,
            referenceCenter + Player.transform.up*_cameraTracker.Position.y +
            Player.transform.forward*_cameraTracker.Position.z,
            ref _cameraVelocity, _cameraTracker.Position.x);

        _lookAtPosition = Vector3.SmoothDamp(_lookAtPosition,
            referenceCenter + Player.transform.forward*_cameraTracker.LookAt.z +
            Player.transform.up*_cameraTracker.LookAt.y,
            ref _lookAtVelocity, _cameraTracker.LookAt.x);

        transform.position = _position + DeltaPosition;
        transform.LookAt(_lookAtPosition);
    }

    public Vector3 DeltaPosition { get; set; }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawLine(transform.position, _lookAtPosition);
    }

    private void OnCameraViewChanged(CameraViewType cameraViewType)
    {
        if (CameraViewChanged != null)
        {
            CameraViewChanged(cameraViewType);
        }
    }

    /// <summary>
    /// Called only by the tween into ThirdPerson. It restores the near clip plane, commits the view
    /// type, notifies listeners and hands control back to the static coefficients.
    /// </summary>
    private void OnTweeningTo3RdModeComplete()
    {
        camera.nearClipPlane = 0.3f;
        _currentCameraViewType = CameraViewType.ThirdPerson;
        OnCameraViewChanged(_currentCameraViewType);
        _animationMode = false;
    }

    private void PlayerCrouched()
    {
        _cameraTracker = CameraTrackingMode[0];
    }

    /// <summary>
    /// The overhang framing is used only when a next block exists and either the current block or
    /// the next one is an Overhang.
    /// </summary>
    private void PlayerCrouching()
    {
        var next = Player.Block.Next;
        if (next != null)
        {
            if (Player.Block is Overhang || next is Overhang)
            {
                _cameraTracker = CameraTrackingMode[1];
            }
        }
    }

    private void PlayerFall()
    {
        CurrentCameraViewType = CameraViewType.ThirdPersonUp;
    }

    private void PlayerHit(Player player, BlockBase blockBase)
    {
        _cameraTracker = CameraTrackingMode[3];
    }

    public void SetCameraStillPosition()
    {
        _cameraTracker = CameraTrackingMode[0];
    }

    /// <summary>
    /// Stops every tween on this object and snaps back to entry 2. CurrentCameraViewType and
    /// DeltaPosition keep their values.
    /// </summary>
    public void Init()
    {
        HOTween.Kill(this);
        _rotate = false;
        _animationMode = false;
        transform.localRotation = transform.rotation = Quaternion.Euler(0, 0, 0);
        _cameraTracker = CameraTrackingMode[2];
    }

    public enum CameraViewType
    {
        FirstPerson,
        ThirdPerson,
        ThirdPersonStatic,
        ThirdPersonStaticAfterPit,
        Attack,
        ThirdPersonUp,
        Swim,
        Die
    }

    /// <summary>
    /// Holds a pair of coefficient vectors. In each, x is the smoothing time and y and z are the
    /// offsets along the player's up and forward axes.
    /// </summary>
    public struct CameraTrackingCoeffs
    {
        public Vector3 LookAt;
        public Vector3 Position;
    }
}
