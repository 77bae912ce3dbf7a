/*
 * Drives the runner character. Each frame, Update moves the character forward toward a speed that
 * rises with Distance, pulls it down to the ground, and sets its sideways position from Deviation
 * plus XTurnSmoothing. PlaceChanged chooses the Fall, Swim, Slide or Run state from the kind of
 * place entered, and keeps the character at the same relative lane across places of different
 * width. Jumps and stumbles are HOTween tweens on JumpHeight, which Update writes as height while
 * in those states; each ends in OnJumpComplete, which goes back to Run. Awake caches child
 * components, Init resets health and distance, loads weapons and enables the character, and
 * SetBlock places it on a block's start place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public class Player : Mobility
{
    #region Fields

    /// <summary>
    /// Member name passed to HOTween, which finds the member by this string; it must stay equal to
    /// the JumpHeight field's name or the jump and stumble tweens lose their target.
    /// </summary>
    private const string JumpHeightName = "JumpHeight";
    /// <summary>
    /// Seconds returned by _model.SetCrouchAnimations(); CrouchFinishCheck waits at least this long
    /// before it tests whether the character can stand up.
    /// </summary>
    private float _crouchMinTime;
    private static Player _instance;
    private float _crouchTimeStamp;
    /// <summary>
    /// Wanted local x offset from the place centre. Update copies Deviation plus XTurnSmoothing
    /// straight into x, so velocity.x never moves the character sideways.
    /// </summary>
    [HideInInspector]
    public float Deviation;
    private float _groundHeight;
    private PlayerModelController _model;
    private CapsuleCollider _myCollider;
    /// <summary>
    /// Standing capsule centre captured in Awake; Crouch moves the centre to zero and FinishCrouch
    /// puts this value back.
    /// </summary>
    private Vector3 _standColliderCenter;
    /// <summary>
    /// Local position from the previous frame, used to add to Distance. It is reset whenever the
    /// local frame changes (SetBlock, PlaceChanged) so that the jump between frames is not counted
    /// as distance.
    /// </summary>
    private Vector3 _oldPosition;
    private GameObject _target;
    /// <summary>
    /// Local height applied by Update while in Jump or Stumble. HOTween animates it through
    /// JumpHeightName.
    /// </summary>
    public float JumpHeight;

    // Ресурсы
    private int _ruby;
    private Dust _dust;

    #endregion

    #region Events

    public event Action Crouching;

    public event Action Crouched;

    public event Action Falling;

    public event Action Falled;

    public event Action Swimming;

    public event Action Swimmed;

    public static event Action Died;

    public event Action Runned;

    public event Action JumpBegin;

    public event Action JumpEnd;

    #endregion

    #region Properties
    /// <summary>
    /// Base speed 8 plus 0.5 for every 2000 units run, capped at 10. For example, Distance 2000
    /// gives 8.5, and the cap is reached at Distance 8000.
    /// </summary>
    public float NominalRunSpeed
    {
        get { return Mathf.Clamp(8 + Distance / 2000 * 0.5f, 0, 10); }
    }
    /// <summary>
    /// Sum of per-frame moves in local space, lateral and vertical moves included; Init resets it
    /// to zero.
    /// </summary>
    public float Distance { get; private set; }

    /// <summary>
    /// Количество очков здоровья игрока
    /// </summary>
    public int Health { get; private set; }

    /// <summary>
    /// Позиция цели
    /// </summary>
    public Vector3 TargetPosition
    {
        get { return _target.transform.position; }
    }

    /// <summary>
    /// Гетер экземпляра персонажа
    /// </summary>
    public static Player Instance
    {
        get
        {
            // Looks the instance up lazily. If no Player exists it returns null and searches again
            // on the next call; if more than one exists it throws. OnDestroy clears the cache.
            if (_instance == null)
            {
                var players = FindObjectsOfType(typeof(Player));
                if (players.Length > 1)
                {
                    throw new InvalidOperationException("Player must be singleton");
                }

                if (players.Length == 1)
                {
                    _instance = (Player)players[0];
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Показывает, умер ли игрок
    /// </summary>
    public bool IsDied { get; private set; }

    /// <summary>
    /// Максимальное  количество очков здоровья
    /// </summary>
    public int MaxHealth
    {
        get { return 100; }
    }

    /// <summary>
    /// Глобальная проекция игрока
    /// </summary>
    public Vector3 Projection
    {
        // World point under the character: its local x and z with the height dropped, transformed
        // by the current place.
        get{ return Place.transform.TransformPoint(new Vector3(transform.localPosition.x, 0, transform.localPosition.z));}
    }

    // Рубины
    public int Ruby
    {
        get { return _ruby; }
        // Every assignment is written through to OptionsStorage, so the stored count always
        // matches; Awake reads the starting value from there.
        set
        {
            _ruby = value;
            OptionsStorage.Ruby = value;
        }
    }

	/// <summary>
	/// Показывает предыдущее состояние
	/// </summary>
    public PlayerState PrevState { get; private set; }

	/// <summary>
	/// Состояние игрока
	/// </summary>
    public PlayerState State
    {
        get { return _state; }
        // PrevState is overwritten on every assignment, even when the value is unchanged.
        // JumpBegin fires on entering Jump. JumpEnd fires only for the direct step from Jump to
        // Run, so ending a Stumble does not raise it.
        private set
        {
            PrevState = _state;
            _state = value;
            switch (_state)
            {
                case PlayerState.Jump:
                    OnJumpBegin();
                    break;
                case PlayerState.Run:
                    if (PrevState == PlayerState.Jump)
                    { OnJumpEnd(); }
                    break;
            }
        }
    }

    /// <summary>
    /// Defaults to Run, the enum's zero value, until a state is assigned.
    /// </summary>
    private PlayerState _state;

    // Оружие
    public Weapon Weapon { get; private set; }
    /// <summary>
    /// Parent transform for every added weapon and for carried items; all are placed at its origin.
    /// </summary>
    public Transform WeaponContainer;
    public Transform LeftPalm;
    /// <summary>
    /// Extra sideways offset added to Deviation in Update. SmoothRotation animates it by name, so
    /// the name must match.
    /// </summary>
    public float XTurnSmoothing;
	/// <summary>
	/// Список доступных игроку оружий
	/// </summary>
    public List<Weapon> Weapons { get; private set; }
    /// <summary>
    /// Current XTurnSmoothing tween. During its second phase it is replaced by the return tween, so
    /// SmoothRotation sees a running tween for the whole 0.5 s.
    /// </summary>
    private Tweener _turnSmoothing;
    public Vector3 TurnSmoothAnimation;
    private bool _isSmoothTurn;

    #endregion

    #region Methods

    protected void Awake()
    {
        base.Awake();

        // Needs a child named "Body" with a CapsuleCollider and a child named "TargetTrigger". The
        // collider must be cached before its standing centre is saved below.
        _myCollider = transform.FindChild("Body").GetComponent<CapsuleCollider>();
        _model = transform.GetComponentInChildren<PlayerModelController>();
        Health = MaxHealth;
        Ruby = OptionsStorage.Ruby;
        Weapons = new List<Weapon>();
        _standColliderCenter = _myCollider.center;

        _dust = GetComponentInChildren<Dust>();
        _target = transform.FindChild("TargetTrigger").gameObject;
    }

    protected override void OnDestroy()
    {
        // Clears the static cache so that Instance searches the scene again for a later Player.
        _instance = null;
        base.OnDestroy();
    }

    /// <summary>
    /// Velocity set when falling starts: 2 forward and 3 down per second.
    /// </summary>
    private static readonly Vector3 FallVelocity = Vector3.forward * 2f + Vector3.down * 3;
    private static readonly Vector3 GVelocity = Vector3.down*9.8f;
    /// <summary>
    /// Used as an acceleration of 5 units per second squared. Forward speed moves toward
    /// NominalRunSpeed by this much per second.
    /// </summary>
    private static readonly Vector3 RunVelocity = Vector3.forward * 5f;

    private void Update()
	{
        // Throws if the character is more than 30 units from its place's origin. The message lists
        // the recently visited places, and the rest of this frame's Update is skipped.
        if(Vector3.Distance(transform.position, Place.transform.position) > 30)
        {
            var places = string.Join(", ", DebugLastPlaces.Select(p => p.ToString()).ToArray());
            print(places);
            throw new Exception("Player run away from Road! Places: " + places);
        }
        // Works on a copy of Velocity, which is written back only at the end of the frame.
        var velocity = Velocity;
        // Forward speed is not clamped, so it can pass the nominal speed by up to one step. At 60
        // fps one step is about 5 × 0.0167 ≈ 0.083. A dead character still slows down but no
        // longer speeds up.
        if (velocity.z < NominalRunSpeed && !IsDied)
        {
            velocity += RunVelocity * Time.deltaTime;   
        }
        else if (velocity.z > NominalRunSpeed)
        {
            velocity -= RunVelocity * Time.deltaTime;
        }

        // A 0.1 dead band around the ground offset stops gravity and landing from both acting
        // every frame.
        if (transform.localPosition.y > Place.GroundOffset + 0.1)
        {
            velocity += GVelocity * Time.deltaTime;
        }

        // Below the ground the character lands: a living falling character returns to running at
        // full nominal speed, the height snaps to the ground offset and vertical speed is cleared.
        if (transform.localPosition.y < Place.GroundOffset - 0.1)
        {
            if (State == PlayerState.Fall && !IsDied)
            {
                velocity.z = NominalRunSpeed;
                Run();
            }
            transform.localPosition = new Vector3(transform.localPosition.x, Place.GroundOffset, transform.localPosition.z);
            velocity.y = 0;
        }

        var newPosition = transform.localPosition + velocity * Time.deltaTime;
        // The sideways position comes only from the lane offset and the turn smoothing, not from
        // velocity.
        newPosition.x = Deviation + XTurnSmoothing;

        Distance += Vector3.Distance(newPosition, _oldPosition);
        _oldPosition = newPosition;

        // In Jump and Stumble the height comes from the tweened JumpHeight and ignores the
        // integrated vertical motion.
        if (State == PlayerState.Jump || State == PlayerState.Stumble)
        {
            transform.localPosition = new Vector3(newPosition.x, JumpHeight, newPosition.z);
        }
        else
        {
            transform.localPosition = newPosition;
        }

        Velocity = velocity;
	}
    /// <summary>
    /// Событие, вызываемое, когда персонаж заканчивает приседание
    /// </summary>
    private void OnCrouched()
    {
        // Not raised after death, so standing-up listeners do not react to a dead character.
        if (Crouched != null && !IsDied)
        {
            Crouched();
        }
    }

    /// <summary>
    /// Событие, вызываемое, когда персонаж пригибается
    /// </summary>
    private void OnCrouching()
    {
        if (Crouching != null)
        {
            Crouching();
        }
    }

    /// <summary>
    /// Событие, вызываемое, когда умирает игрок
    /// </summary>
    public void OnDied()
    {
        // Public, so other code can kill the character directly. It zeroes Velocity, and because
        // Update does not speed up a dead character, it stays still apart from gravity.
        IsDied = true;
        Velocity = Vector3.zero;
        if (Died != null)
        {
            Died();
        }
    }

    private void OnFalling()
    {
        if (Falling != null)
        {
            Falling();
        }
    }

    private void OnFalled()
    {
        if (Falled != null)
        {
            Falled();
        }
    }

    private void OnRunned()
    {
        if (Runned != null)
        {
            Runned();
        }
    }

    private void DoSwimmed()
    {
        if(Swimmed != null)
        {
            Swimmed();
        }        
    }

    private void DoSwimming()
    {
        if (Swimming != null)
        {
            Swimming();
        }
    }

    public void OnJumpBegin()
    {
        if (JumpBegin != null)
        {
            JumpBegin();
        }
    }

    public void OnJumpEnd()
    {
        if (JumpEnd != null)
        {
            JumpEnd();
        }
    }

    /// <summary>
    /// Переопределение метода, вызываемого при смене места положения игрока
    /// </summary>
    protected override void PlaceChanged(BlockBase block, Place place, Place prevPlace)
    {
        // Each special kind starts its state only when the character is not already in it. A
        // runnable place only ends Fall, Swim or Slide, so a jump or crouch in progress continues
        // across runnable places.
        if (place.Kind == Place.Type.FreeFall && State != PlayerState.Fall)
        { 
            Fall(); 
        }
        else if(place.Kind == Place.Type.Swimmable && State != PlayerState.Swim)
        {
            Swim();
        }
        else if (place.Kind == Place.Type.Slippery && State != PlayerState.Slide)
        {
            Slide();
        }
        else if (place.Kind == Place.Type.Runnable)
        {
            if (State == PlayerState.Fall || State == PlayerState.Swim || State == PlayerState.Slide)
            {
                Run(); 
            }
        }

        // The character's x is taken in the previous place's frame before the base call, so it
        // describes the lane position on the place being left.
        var localProjection = prevPlace != null ? prevPlace.transform.InverseTransformPoint(transform.position).x : 0f;

        base.PlaceChanged(block, place, prevPlace);
        _oldPosition = transform.localPosition;

        // Smooth places turn the character by the angle between the two places' forward directions
        // with a tween; other places snap it to face straight forward.
        if (place.Smooth && prevPlace != null)
        {
            SmoothRotation(Quaternion.FromToRotation(prevPlace.transform.forward, place.transform.forward));
        }
        else
        {
            transform.localRotation = Quaternion.LookRotation(Vector3.forward);
        }
        if (prevPlace != null)
        {
            // Keeps the same share of the width. For example, x = 1.2 on a place 4 wide becomes
            // 1.8 on a place 6 wide.
            Deviation = localProjection * (place.Size.x / prevPlace.Size.x);
        }
    }

    private void SmoothRotation(Quaternion newRotation)
    {
        // New turns are ignored while either phase of the previous smoothing tween is still
        // running.
        if (_turnSmoothing != null && !_turnSmoothing.isComplete)
        {
            return;
        }     
        const float peakOffset = 0.7f;
        // A yaw above 180 degrees is a counterclockwise turn seen from above; it gives +0.7, and
        // other turns give -0.7.
        var xTurnSmoothingOptimal = newRotation.eulerAngles.y > 180 ? peakOffset : -peakOffset;
        // Starts at a third of the peak (±0.233) so the shift shows at once, eases out to the peak
        // in 0.2 s, then returns to 0 in 0.3 s. Together the two phases match the 0.5 s rotation
        // tween.
        XTurnSmoothing = xTurnSmoothingOptimal / 3;
        _turnSmoothing = HOTween.To(this, 0.2f, new TweenParms().Prop("XTurnSmoothing", xTurnSmoothingOptimal).Ease(EaseType.EaseOutCirc).OnComplete(() =>
        {
            _turnSmoothing = HOTween.To(this, 0.3f, new TweenParms().Prop("XTurnSmoothing", 0).Ease(EaseType.EaseInOutQuad));
        }));
        HOTween.To(transform, 0.5f, new TweenParms().Prop("localRotation", transform.localRotation * newRotation));
    }

    /// <summary>
    /// Уменьшает количество очков здоровья
    /// </summary>
    /// <param name="amount">на сколько существенно(по умолчанию на 10)</param>
    /// <exception cref="ArgumentException"><c>amount</c> is not greater than 0.</exception>
    public void HealthDecrease(int amount = 10)
    {
        // God mode and death are checked before the argument, so a bad amount does not throw in
        // those cases.
        if (Constants.IsGodMode) { return; }

        if (IsDied) { return; }

        if (amount <= 0)
        { throw new ArgumentException("amount"); }

        // Health cannot go below 0. For example, 5 health minus 10 becomes 0 and kills the
        // character.
        if (Health - amount < 0)
        { Health = 0; }
        else
        { Health -= amount; }

        if (Health == 0)
        {
            // The death animation depends on posture: lying if crouched, falling back otherwise.
            // OnDied then sets IsDied, which later calls check.
            _model.animation.Stop();
            if (State == PlayerState.Crouch)
            { _model.animation.CrossFade(PlayerModelController.Lie); }
            else
            { _model.animation.CrossFade(PlayerModelController.FallBack); }
            PlayerCameraTracker.Instance.CurrentCameraViewType = PlayerCameraTracker.CameraViewType.ThirdPersonUp;
            OnDied();
        }
    }

    /// <summary>
    /// Увеличивает количество очков здоровья
    /// </summary>
    /// <param name="amount">на сколько существенно(по умолчанию на 10)</param>
    /// <exception cref="ArgumentException"><c>amount</c> is not greater than 0.</exception>
    public void HealthIncrease(int amount = 10)
    {
        if (amount <= 0)
        { throw new ArgumentException("amount"); }

        // Capped at MaxHealth, so 95 + 10 gives 100. There is no death check, so a dead character
        // can be healed while IsDied stays true.
        if (Health + amount > MaxHealth)
        { Health = MaxHealth; }
        else
        { Health += amount; }
    }

    /// <summary>
    /// Метод служит для инициализации игрока
    /// </summary>
    public void Init()
    {
        IsDied = false;
        Health = MaxHealth;

        Distance = 0;

        // The machete is always added first. Picked weapons whose object name is already in the
        // list are skipped by _addWeapon.
        _addWeapon(Weapon.CreateWeapon<Machete>(CommonResources.Instance));
        foreach (var weaponPickup in OptionsStorage.GetPickedWeapons())
        {
            var weapon = Weapon.CreateWeapon(weaponPickup, CommonResources.Instance);
            _addWeapon(weapon);
        }

        Enabled = true;
    }

    /// <summary>
    /// Метод служит для полного уничтожения игрока
    /// </summary>
    public override void Dispose()
    {
        Enabled = false;

        // Each weapon is detached before Destroy, then the list and the current weapon are
        // cleared.
        foreach (var weapon in Weapons)
        {
            weapon.transform.parent = null;
            Destroy(weapon.gameObject);            
        }
        Weapons.Clear();
        Weapon = null;

        base.Dispose();
    }

    /// <summary>
    /// Метод служит для уничтожения основных компонентов игрока
    /// </summary>
    public void DisposeLite()
    {
        // Unlike Dispose, this leaves the weapon list and the weapon objects in place.
        Enabled = false;
        base.Dispose();        
    }

    protected override InstancesCache Cache
    {
        get { return null; }
    }

    /// <summary>
    /// Метод служит для установки стартового блока
    /// </summary>
    /// <param name="block">
    /// A <see cref="BlockBase"/>
    /// </param>
    public void SetBlock(BlockBase block)
    {
        // Single throws unless the block has exactly one start place. _oldPosition is reset after
        // placing so the move is not counted in Distance.
        base.SetPlace(block.Places.Single(p => p.Start), Vector3.zero);
        transform.localRotation = Quaternion.LookRotation(Vector3.forward);
        _oldPosition = transform.localPosition;
    }

    /// <summary>
    /// Метод служит для смещения игрока от центра
    /// </summary>
    public void Shift(float deviation, float time = 0)
    {
        // The input is a fraction of half the width, limited to 80% of it. For example, a place 5
        // wide with deviation 1 gives 2.0. When time is above zero the value is tweened by name
        // instead of set at once.
        float position = deviation * Place.Size.x * 0.5f * 0.8f;
        if (time > 0)
        {
            HOTween.To(this, time, "Deviation", position);
        }
        else
        {
            Deviation = position;
        }
    }

    /// <summary>
    /// Метод служит для приседания игрока
    /// </summary>
    public void Crouch()
    {
        // Crouching is allowed only while running and alive.
        if (State != PlayerState.Run || Health == 0)
        { return; }

        State = PlayerState.Crouch;
        CheckForMagazine();
        _crouchMinTime = _model.SetCrouchAnimations();
        _model.animation.Stop();
        _model.animation.CrossFade(_model.CrouchBegin);
        _model.animation.PlayQueued(_model.CrouchLoop);
        // The capsule centre moves to zero and its axis turns to Z (direction 2), so the collider
        // lies along the running direction.
        _myCollider.center = Vector3.zero;
        _myCollider.direction = 2;

        _dust.Play();
        OnCrouching();

        Audio.PlaySoundAudioClip(AudioContainer.Instance.Crouch);

        // Standing up again is left to this coroutine, which runs alongside the crouch.
        StartCoroutine(CrouchFinishCheck());
    }

    private System.Collections.IEnumerator CrouchFinishCheck()
    {
        yield return new WaitForSeconds(_crouchMinTime);
        // Polls every 0.2 s while crouched and stands only once the current block is not an
        // Overhang. FinishCrouch restores the collider at once, but the state changes to Run only
        // after the CrouchEnd clip's length.
        while (State == PlayerState.Crouch)
        {
            if (Block is Overhang == false)
            {
                CheckForMagazine();
                _model.animation.Stop();
                _model.animation.Play(_model.CrouchEnd);
                this.DelayedStart(Run, _model.animation[_model.CrouchEnd].length);
                FinishCrouch();
                yield break;
            }
            
            yield return new WaitForSeconds(0.2f);
        }
        // Handles leaving Crouch another way. Jump already calls FinishCrouch and sets the
        // direction back to 1, so this does not raise Crouched a second time.
        if (_myCollider.direction == 2)
        {
            FinishCrouch();
        }
    }

    private void FinishCrouch()
    {
        _myCollider.center = _standColliderCenter;
        _myCollider.direction = 1;
        _dust.Stop();
        OnCrouched();
    } 

    /// <summary>
    /// Метод служит для падения игрока
    /// </summary>
    public void Fall()
    {
        State = PlayerState.Fall;
        // Replaces the current velocity outright, so forward speed drops to 2 until Update adds
        // more.
        Velocity = FallVelocity;        
        _model.PlayFreefall(true);
        OnFalling();
    }

    /// <summary>
    /// Метод служит для плаванья игрока
    /// </summary>
    public void Swim()
    {
        State = PlayerState.Swim;
        _model.PlaySwim(true);
        DoSwimming();
    }

    public void Slide()
    {
        // Ending a fall by sliding still raises Falled, as Run does.
        if (State == PlayerState.Fall)
        {
            OnFalled();
        }
        State = PlayerState.Slide;
        _model.PlaySlide(true);
        _dust.Play();
    }

    /// <summary>
    /// Метод служит для прыжка игрока
    /// </summary>
    public void Jump(float height = 1.5f)
    {
        // A jump is allowed from Run, or from Crouch when not under an Overhang.
        if (State != PlayerState.Run)
        {
            if (State != PlayerState.Crouch || Block is Overhang)
            {
                return;
            }
        }

        if (State == PlayerState.Crouch)
        { FinishCrouch(); }

        State = PlayerState.Jump;
        JumpHeight = 0;
        var jumpTime = _model.PlayRandomJump();
        // Rises to height in half the jump clip's time and comes back down with a yoyo loop, so
        // the whole hop lasts the clip's length. For example, a 1.0 s clip gives 0.5 s up and 0.5
        // s down.
        HOTween.To(this, jumpTime * 0.5f, new TweenParms().Prop(JumpHeightName, height).Ease(EaseType.EaseOutCirc).Loops(2,LoopType.Yoyo).OnComplete(OnJumpComplete));

        Audio.PlaySoundAudioClip(AudioContainer.Instance.JumpBegin);
    }

    private void OnJumpComplete()
    {
        // Shared ending for jumps, stumbles and HitOverhang. The height is put back and the
        // landing sound plays even after death; Run is resumed only if the character is alive.
        transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
        Audio.PlaySoundAudioClip(AudioContainer.Instance.JumpEnd);

        if (IsDied) { return; }

        _dust.Emit(3);
        Run();
    }
    public bool IsReloading { get; private set; }
    public void Reload()
    {
        Firearms weaponFirearms = Weapon as Firearms;
        if(weaponFirearms != null)
        {
            // The current clip's length is the fallback reload time for firearm types not matched
            // below.
            var reloadTime = _model.animation.clip.length;
            if (Weapon is Handgun)
            {
                _model.animation.Play(PlayerModelController.RunHandgunReload);
                reloadTime = _model.animation[PlayerModelController.RunHandgunReload].length;
            }
            else if (Weapon is Shotgun)
            {
                _model.animation.Play(PlayerModelController.RunShotgunReload);
                reloadTime = _model.animation[PlayerModelController.RunShotgunReload].length;
            }
            else if (Weapon is GrenadeLauncherRGP40)
            {
                var magazine = ((GrenadeLauncherRGP40)Weapon).MagazineGO;
                _model.animation.Play(PlayerModelController.RunGrenadeLauncherReload);
                reloadTime = _model.animation[PlayerModelController.RunGrenadeLauncherReload].length;
                // The grenade launcher's old magazine object is disposed 0.75 s into the reload.
                this.DelayedStart(magazine.Dispose, 0.75f);
            }
            weaponFirearms.Reload();
            Audio.PlaySoundAudioClip(AudioContainer.Instance.Reload);
            IsReloading = true;
            // IsReloading stays true for the length of the reload animation, while the weapon's
            // own Reload runs immediately.
            this.DelayedStart(() => { IsReloading = false; }, reloadTime );
        }
    }

    /// <summary>
    /// Метод служит для бега игрока
    /// </summary>
    public void Run()
    {
        // Leaving Slide, Fall or Swim turns off that state's animation and raises its end event
        // before the state changes.
        if (State == PlayerState.Slide)
        {
            _model.PlaySlide(false);
            _dust.Stop();
        }
        else if (State == PlayerState.Fall)
        {
            OnFalled();
            _model.PlayFreefall(false);
        }
        else if (State == PlayerState.Swim)
        {
            DoSwimmed();
            _model.PlaySwim(false);
        }
        State = PlayerState.Run;
        _model.animation.CrossFade(PlayerModelController.Run);
        // Shotgun and grenade launchers add their own run clip on top of the base run.
        if (Weapon is Shotgun)
        {
            _model.animation.CrossFade(PlayerModelController.RunShotgunRun);
        }
        else if (Weapon is GrenadeLauncherM79 || Weapon is GrenadeLauncherRGP40)
        {
            _model.animation.CrossFade(PlayerModelController.RunGrenadeLauncherRun);
        }

        OnRunned();
    }

    /// <summary>
    /// Метод служит для атаки игрока
    /// </summary>
    public void Attack(Vector2 position)
    {
        _attackPosition = position;

        string attack;

        // Picks the machete slash from the horizontal screen distance to the character, beyond 10%
        // of screen width. For example, with width 1000 and the character at 500, a tap at 620
        // gives LeftToRight, at 380 RightToLeft, and at 550 Middle.
        if (Weapon is Machete)
        {
            if (position.x - HUD.PlayerScreenProjection.x > Screen.width * 0.1f)
            {
                attack = PlayerModelController.RunMacheteSlashLeftToRight;
            }
            else if (HUD.PlayerScreenProjection.x - position.x > Screen.width * 0.1f)
            {
                attack = PlayerModelController.RunMacheteSlashRightToLeft;
            }
            else
            {
                attack = PlayerModelController.RunMacheteSlashMiddle;
            }   
        }
        else if (Weapon is Handgun)
        {
            attack = PlayerModelController.RunHandgunShoot;
        }
        else if (Weapon is Shotgun)
        {
            attack = PlayerModelController.RunShotgunShoot;
        }
        else
        {
            attack = PlayerModelController.RunGrenadeLauncherShoot;
        }

        // Stopping first makes the clip restart from the beginning if it is already playing.
        _model.animation.Stop(attack);
        _model.animation.Play(attack);
       
        // Cold weapons act at once for the length of the clip; firearms fire only when Shoot is
        // called, at the stored position.
        if (Weapon is Coldarms)
        {
            Weapon.UseWeapon(position, _model.animation[attack].length);
        }
    }

    public void Shoot()
    {
        if(Weapon is Firearms)
        {
            Weapon.UseWeapon(_attackPosition);
        }
        else
        {
            Debug.LogWarning("Inpropriate invocation: must be firearm");
        }
        
    }

    /// <summary>
    /// Метод служит для столкновения игрока с навесом
    /// </summary>
    public void HitOverhang()
    {
        if (State == PlayerState.Jump)
        {
            // Kills every tween on this object, including any running Deviation or XTurnSmoothing
            // tween. Ending the jump returns the character to Run, so the Crouch below can take
            // effect.
            HOTween.Kill(this);
            OnJumpComplete();
        }
        // Forward speed drops to a quarter, and the character takes 10 damage.
        Velocity = new Vector3(Velocity.x, Velocity.y, Velocity.z / 4);
        _model.animation.Play(PlayerModelController.RunHit);
        HealthDecrease(10);
        Crouch();
    }

    /// <summary>
    /// Метод служит для авторостановки
    /// </summary>
    public void Stop()
    {
        _model.animation.Stop();

        _dust.Stop();
        // Only forward speed is zeroed. Unless IsDied is set, Update starts speeding up again on
        // the next frame.
        Velocity = new Vector3(Velocity.x, Velocity.y, 0);
    }

    public void Stumble()
    {
        // Damage is taken first; if it kills, the hop is skipped.
        HealthDecrease(10);
        if (IsDied)  {   return;    }
        _model.animation.Play(PlayerModelController.Stumble);
        State = PlayerState.Stumble;
        // A 0.4 high hop, 0.15 s up and 0.15 s down, that ends through OnJumpComplete.
        HOTween.To(this, 0.15f, new TweenParms().Prop(JumpHeightName, 0.4f).Ease(EaseType.EaseOutCirc).Loops(2, LoopType.Yoyo).OnComplete(OnJumpComplete));
    }

    /// <summary>
    /// Метод служит для отскока игрока при попадании в ловушку
    /// </summary>
    /// <param name="boulderCenter">
    /// A <see cref="System.Single"/>
    /// </param>
    public void Rebound(float boulderCenter)
    {
        // Halves forward speed. A positive boulderCenter plays SlideLeft, any other value plays
        // SlideRight; the sideways move is left to PlayerController.
        Velocity = new Vector3(Velocity.x, Velocity.y, Velocity.z / 2);
        _model.animation.Play(boulderCenter > 0 ? PlayerModelController.SlideLeft : PlayerModelController.SlideRight);
        PlayerController.Instance.Rebound(boulderCenter);
    }

    public void SetWeapon(Weapon weapon)
    {
        // A null argument is allowed: nothing is added and every weapon object is hidden.
        if (!Weapons.Contains(weapon) && weapon != null)
        {            
            _addWeapon(weapon);
        }

        var prevWeapon = Weapon;
        Weapon = weapon;

        foreach (var w in Weapons)
        {
            w.gameObject.SetActiveRecursively(w == Weapon);
        }

        if (weapon != null)
        {
            var time = DrawWeapon(prevWeapon);
            // A firearm drawn with an empty magazine starts reloading once the draw clip ends.
            if (Weapon.Magazine == 0 && Weapon is Firearms)
            { this.DelayedStart(Reload, time); }
        }
    }

    public void RemoveWeapon(Weapon weapon)
    {
        // Matches by exact runtime type; SingleOrDefault throws if two weapons share a type. The
        // weapon is removed before a replacement is picked, so it cannot be chosen again.
        var foundWeapon = Weapons.SingleOrDefault(w => w.GetType() == weapon.GetType());
        if (foundWeapon != null)
        {
            Weapons.Remove(foundWeapon);
            if (Weapon == foundWeapon)
            {
                SetWeapon(Weapons.GetMostPowerful());
            }
            Destroy(foundWeapon.gameObject);
        }
        else
        {
            Debug.LogWarning("No weapon found!");
        }
    }

    /// <summary>
    /// Метод служит для добавления нового оружия
    /// </summary>
    private void _addWeapon(Weapon weapon)
    {
        if (weapon == null)
        { throw new ArgumentNullException("weapon"); }

        // Duplicates are found by GameObject name. A new weapon is sorted into the list, attached
        // at the container's origin and hidden until SetWeapon shows it.
        if (Weapons.All(w => w.name != weapon.name))
        {
            Weapons.Add(weapon);
            Weapons.Sort();
            weapon.transform.parent = WeaponContainer;
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localRotation = Quaternion.Euler(0, 0, 0);
            weapon.gameObject.SetActiveRecursively(false);
        }
    }

    private void _addItem(GameObject item)
    {
        item.transform.parent = WeaponContainer;
        item.transform.localPosition = Vector3.zero;
        item.transform.localRotation = Quaternion.Euler(0, 0, 0);  
    }

    public float DrawWeapon(Weapon prevWeapon)
    {
        // Stops the run clip of the weapon being put away before the new draw clip starts.
        if (prevWeapon is Shotgun)
        {
            _model.animation.Stop(PlayerModelController.RunShotgunRun);
        }
        else if(prevWeapon is GrenadeLauncherM79 || prevWeapon is GrenadeLauncherRGP40)
        {
            _model.animation.Stop(PlayerModelController.RunGrenadeLauncherRun);
        }

        string anim = null;
        string anim2 = null;
        
        if (Weapon is Handgun)
        {
            anim = PlayerModelController.RunHandgunGetPut;
        }
        else if (Weapon is Shotgun)
        {
            anim = PlayerModelController.RunShotgunOut;
            anim2 = PlayerModelController.RunShotgunRun;
        }
        else if (Weapon is GrenadeLauncherM79 || Weapon is GrenadeLauncherRGP40)
        {
            anim = PlayerModelController.RunShotgunOut;
            anim2 = PlayerModelController.RunGrenadeLauncherRun;
        }
        else if (Weapon is Machete)
        {
            anim = PlayerModelController.RunShotgunOut;
        }
        // The machete and both launchers reuse the shotgun draw clip. Shotgun and launchers then
        // queue their run clip.
        _model.animation.CrossFade(anim);
        if(string.IsNullOrEmpty(anim2) == false)
        {
            _model.animation.CrossFadeQueued(anim2);
        }

        // The return value is the draw clip's length, which SetWeapon uses to delay an automatic
        // reload.
        return _model.animation[anim].length;
    }

    public void RunWithItem(GameObject item)
    {
        // Weapons are only hidden; the current weapon stays selected.
        foreach (var w in Weapons)
        {
            w.gameObject.SetActiveRecursively(false);
        }
        _addItem(item);
        _model.PlayRunWithItem(); 
       
    }

    public void ThrowItem(GameObject item)
    {
        var rigidBody = item.GetComponentInChildren<Rigidbody>();
        if (rigidBody)
        {
            rigidBody.isKinematic = false;
            // A world-space impulse of 1 up and 13 forward along z, plus a random spin.
            // Reparenting to the place lets the item stay behind on the road.
            rigidBody.AddForce(0,1, 13, ForceMode.Impulse);
            rigidBody.AddTorque(UnityEngine.Random.onUnitSphere, ForceMode.Impulse);
        }

        item.transform.parent = Place.transform;
        _model.PlayThrowItem();
    }

    public void CheckForMagazine()
    {
        // A magazine held in the left palm goes into the current RGP40, or is disposed if another
        // weapon is held. An RGP40 with no magazine child gets a newly built one.
        var magItem = LeftPalm.GetComponentInChildren<GrenadeLauncherRGP40Magazine>();
        var weaponGL = Weapon as GrenadeLauncherRGP40;
        if (magItem != null)
        {
            if (weaponGL != null)
            {
                weaponGL.SetNewMagazine(magItem);
                weaponGL.AttachMagazine();
            }
            else
            {
                magItem.Dispose();
            }
        }
        else if (weaponGL != null && weaponGL.GetComponentInChildren<GrenadeLauncherRGP40Magazine>() == null)
        {
            weaponGL.SetNewMagazine(GrenadeLauncherRGP40Magazine.BuildMagazine(null));
            weaponGL.AttachMagazine();
        }
    }

    public bool IsPlayerBody(Collider col)
    {
        // True when the collider's parent is this object, as for the "Body" child.
        return col.transform.parent.gameObject == gameObject;
    }

    #endregion

    #region Nested type: PlayerState
    /// <summary>
    /// Screen position stored by the last Attack and reused by Shoot.
    /// </summary>
    private Vector2 _attackPosition;

	/// <summary>
	/// Состояние игрока
	/// </summary>
    public enum PlayerState
    {
        /// <summary>
        /// Он бежит
        /// </summary>
        Run,

        /// <summary>
        /// Он прыгает
        /// </summary>
        Jump,

        /// <summary>
        /// Он присел
        /// </summary>
        Crouch,

        /// <summary>
        /// Его чем-то ударило
        /// </summary>
        Stumble,

        /// <summary>
        /// Он атакует
        /// </summary>
        Attack,

        /// <summary>
        /// Fall, Swim and Slide are entered from PlaceChanged by place kind and left through Run.
        /// </summary>
        Fall,

        Swim,
        
        Slide
    }
    #endregion
}
