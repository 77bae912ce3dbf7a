/*
 * Runs the in-game heads-up display. A single instance, registered in Awake, wires the weapon,
 * pause and ruby buttons to events that other code subscribes to, and refreshes the distance,
 * ammo, health and ruby labels every half second while the panel is shown. Two maps drive the
 * weapon buttons: _weaponButtons fixes which button belongs to each weapon type, and _weapons
 * holds the weapons currently owned, added by SetWeapon and removed by RemoveWeapon or
 * ClearWeapons. Pick-up icons and blade trails come from a shared instance cache, are tweened with
 * HOTween, and go back to the cache when their animation ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public class HUD : PanelWindow
{
    /// <summary>
    /// Static so that the static ShowBladeTrail can draw from the same cache as the instance
    /// methods.
    /// </summary>
    protected static InstancesCache Cache = new InstancesCache("HUD");

    public event Action<Weapon> SelectWeapon;
    public event Action<Weapon> ReloadWeapon;
    public event Action RubyClicked;
    public event Action PauseButtonClicked;

    private const string BulletsFormat = "{0}:{1}";
    private const string DistanceFormat = "{0}m";
    private const string UpdateLabelCoroutineName = "UpdateLabelsCoroutine";

    /// <summary>
    /// Unselected buttons rest at 0.25 scale and the selected one grows to 0.3, so the size
    /// difference marks the active weapon.
    /// </summary>
    private static readonly Vector3 WeaponBtnScale = Vector3.one * 0.25f;
    private static readonly Vector3 SelectedWeaponBtnScale = Vector3.one * 0.3f;

    public UIImageButton DebugRun10000meters;
    public UILabel DistanceLabel;
    public UISprite PlayerIcon;
    public HealthBar HealthBar;
    public UIImageButton PauseImageBtn;
    public UILabel RubiesLabel;
    public UISprite RubiesIcon;
    public GameObject MacheteBtn;
    public GameObject HandgunBtn;
    public GameObject ShotgunBtn;
    public GameObject GrenadeLauncherBtn;
    public GameObject Crosshair;
    private UISprite _crossHairSprite;
    public Cacheable FirstAid;
    public Cacheable GrenadeLauncherBullets;
    public Cacheable GrenadeLauncherM79;
    public Cacheable GrenadeLauncherRGP40;
    public Cacheable Handgun;
    public Cacheable HandgunBullet;
    public Cacheable Ruby;
    public Cacheable Shotgun;
    public Cacheable ShotgunBullet;
    private Player _player;
    private Command _command;
    private float _desiredDistance;
    private Weapon _activeWeapon;
    private Dictionary<Type, GameObject> _weaponButtons;

    /// <summary>
    /// Clicking the button of the weapon that is already active raises ReloadWeapon and pulses the
    /// button down to 0.25 and back (two yoyo loops) instead of reselecting. Any other owned weapon
    /// is selected, a click plays, and SelectWeapon is raised.
    /// </summary>
    private void OnWeaponButtonClicked(GameObject button)
    {
        if (!IsWeaponButtonsEnabled)
        {
            return;
        }

        // Reverse lookup from button to weapon; Single throws unless exactly one owned weapon uses
        // this button.
        var weapon = _weapons.Single(w => w.Value == button).Key;

        if (_activeWeapon == weapon)
        {
            if (ReloadWeapon != null)
            {
                ReloadWeapon(weapon);
            }
            HOTween.To(button.transform, 0.2f,
				new TweenParms().Prop("localScale", WeaponBtnScale).Loops(2, LoopType.Yoyo));

            return;
        }

        SetWeapon(weapon);
        Audio.PlayButtonClick();

        if (Instance.SelectWeapon != null)
        {
            Instance.SelectWeapon(weapon);
        }
    }

    private void DoPauseButtonClicked()
    {
        if (PauseButtonClicked != null)
        {
            PauseButtonClicked();
        }
        Audio.PlayButtonClick();
    }

    private void DoRubyClicked()
    {
        if (RubyClicked != null)
        {
            RubyClicked();
        }
    }

    public Transform BottomLeft { get; private set; }
    public static HUD Instance { get; private set; }
    public bool IsWeaponButtonsEnabled { get; set; }
    private Player Player
    {
        // Fetches Player.Instance only while the cached field is null; once it is set, the stored
        // player is reused.
        get { return _player ?? (_player = Player.Instance); }
    }
    public enum Command
    {
        Resume,
        Replay,
        MainMenu,
    }
    public enum CrosshairType
    {
        Crosshair,
        Crosshair2,
        WaterRipples1Circle,
        WaterRipples2Circle,
        WaterRipples3Circle,
    }
    /// <summary>
    /// A second HUD throws, so Instance stays bound to the first one that woke.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            throw new InvalidOperationException("HUD must be a singletone!");
        }
        BottomLeft = transform.FindChildRecursively("AnchorBottomLeft");
        UIEventListener.Get(PauseImageBtn.gameObject).onClick += go => DoPauseButtonClicked();
        // SetWeapon matches on the exact runtime type, so a weapon whose type is not one of these
        // four keys makes its Single call throw.
        _weaponButtons = new Dictionary<Type, GameObject>
		{
			{typeof (Machete), MacheteBtn},
			{typeof (Handgun), HandgunBtn},
			{typeof (Shotgun), ShotgunBtn},
			{typeof (GrenadeLauncherRGP40), GrenadeLauncherBtn}
		};

        UIEventListener.Get(MacheteBtn).onClick += OnWeaponButtonClicked;
        UIEventListener.Get(HandgunBtn).onClick += OnWeaponButtonClicked;
        UIEventListener.Get(ShotgunBtn).onClick += OnWeaponButtonClicked;
        UIEventListener.Get(GrenadeLauncherBtn).onClick += OnWeaponButtonClicked;
        UIEventListener.Get(RubiesIcon.gameObject).onClick += go => DoRubyClicked();

        NGUITools.SetActive(Crosshair, true);
        _crossHairSprite = Crosshair.GetComponentInChildren<UISprite>();
        // The crosshair object stays active but fully transparent until ShowCrosshair fades it in.
        _crossHairSprite.alpha = 0f;
        IsWeaponButtonsEnabled = true;
    }

    private readonly Dictionary<Weapon, GameObject> _weapons = new Dictionary<Weapon, GameObject>();
    /// <summary>
    /// Local x positions of a weapon button: 200 is off to the side, 104 is on screen.
    /// </summary>
    private const int WeaponBtnHidePos = 200;
    private const int WeaponBtnShowPos = 104;

    /// <summary>
    /// Subscribes a distance check to block entry, sets a target 10000 m ahead, runs at triple
    /// speed and turns god mode on; starting at 350 m it runs until the distance passes 10350.
    /// </summary>
    private void DebugRun10000metersOnClick(GameObject go)
    {
        BlockBase.Enter += DebugCheck10000mBlockBaseOnEnter;
        _desiredDistance = Player.Distance + 10000;
        Time.timeScale = 3;
        Constants.IsGodMode = true;
    }

    /// <summary>
    /// Checked on every block entry; once past the target it unsubscribes, restores time scale 1
    /// and turns god mode off.
    /// </summary>
    private void DebugCheck10000mBlockBaseOnEnter(BlockBase blockBase, Mobility mobility)
    {
        if (Player.Instance.Distance > _desiredDistance)
        {
            BlockBase.Enter -= DebugCheck10000mBlockBaseOnEnter;
            Time.timeScale = 1;
            Constants.IsGodMode = false;
        }
    }

    private bool _isPauseShow = true;

    /// <summary>
    /// Started and stopped by name through UpdateLabelCoroutineName, because Unity's
    /// StopCoroutine(string) only stops coroutines that were started with a string.
    /// </summary>
    private IEnumerator UpdateLabelsCoroutine()
    {
        while (true)
        {
            UpdateLabels();
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void UpdateLabels()
    {
        if (Player != null)
        {
            // The distance is truncated to an int, so 123.9 shows as "123m".
            DistanceLabel.text = string.Format(DistanceFormat, (int)Player.Distance);

            foreach (var w in _weapons)
            {
                var label = w.Value.transform.FindChild("Label").GetComponent<UILabel>();
                if (label != null)
                {
                    // Shows magazine and remaining rounds, e.g. 6 and 24 become "6:24".
                    label.text = string.Format(BulletsFormat, w.Key.Magazine, w.Key.Rounds);
                }
            }

            // MaxHealth is cast to float so the ratio is fractional; health 50 of 100 gives 0.5.
            HealthBar.SetHealthAmount(Player.Health / (float)Player.MaxHealth);
            RubiesLabel.text = Player.Ruby.ToString();
        }
    }

    /// <summary>
    /// Picks a cached icon and a target HUD element from the pick-up's runtime type. It places the
    /// icon at the pick-up's on-screen spot and flies it to the target over time seconds with ease
    /// in-out, then returns it to the cache. A type matching no branch leaves item null and throws.
    /// </summary>
    public void AnimatePickUp(PickUp pickUp, float time = 0.5f)
    {
        Cacheable item = null;
        var destPos = new Vector3();
        if (pickUp is HandgunBullets)
        {
            item = Cache.Get<Cacheable>(Instance.HandgunBullet);
            destPos = Instance.HandgunBtn.transform.position;
        }
        else if (pickUp is ShotgunBullets)
        {
            item = Cache.Get<Cacheable>(Instance.ShotgunBullet);
            destPos = Instance.ShotgunBtn.transform.position;
        }
        else if (pickUp is GrenadeLauncherBullets)
        {
            item = Cache.Get<Cacheable>(Instance.GrenadeLauncherBullets);
            destPos = Instance.GrenadeLauncherBtn.transform.position;
        }
        else if (pickUp is Ruby)
        {
            item = Cache.Get<Cacheable>(Instance.Ruby);
            destPos = Instance.RubiesIcon.transform.position;
        }
        else if (pickUp is AidKit)
        {
            item = Cache.Get<Cacheable>(Instance.FirstAid);
            destPos = Instance.PlayerIcon.transform.position;
        }
        else if (pickUp is ShotgunPickup)
        {
            item = Cache.Get<Cacheable>(Instance.Shotgun);
            destPos = Instance.ShotgunBtn.transform.position;
        }
        else if (pickUp is HandgunPickup)
        {
            item = Cache.Get<Cacheable>(Instance.Handgun);
            destPos = Instance.HandgunBtn.transform.position;
        }
        else if (pickUp is GrenadeLauncherM79Pickup)
        {
            item = Cache.Get<Cacheable>(Instance.GrenadeLauncherM79);
            destPos = Instance.GrenadeLauncherBtn.transform.position;
        }
        else if (pickUp is GrenadeLauncherRGP40Pickup)
        {
            item = Cache.Get<Cacheable>(Instance.GrenadeLauncherRGP40);
            destPos = Instance.GrenadeLauncherBtn.transform.position;
        }
        if (item == null)
        {
            throw new InvalidOperationException("Wrong pick up");
        }

        // The icon is enabled only if the HUD object itself is active.
        item.Enabled = NGUITools.GetActive(gameObject);
        item.transform.parent = transform;
        // The world position goes through the main camera to viewport coordinates (0..1), then
        // through the UI camera back to world space at depth 0, so the icon starts over the
        // pick-up.
        var sourcePos = Camera.main.WorldToViewportPoint(pickUp.transform.position);
        item.transform.position = GameUI.Camera.ViewportToWorldPoint(new Vector3(sourcePos.x, sourcePos.y, 0));

        HOTween.To(item.transform, time, new TweenParms()
            .Prop("position", destPos)
            .OnComplete(() => Cache.Put(item))
			.Ease(EaseType.EaseInOutQuad));
    }

    /// <summary>
    /// Viewport coordinates become screen pixels, then are scaled by 480 / Screen.height into UI
    /// units. On a 960-pixel-tall screen, viewport y 0.5 gives screen y 480, which becomes 240.
    /// </summary>
    public void ShowCrosshair(Vector2 viewPort)
    {
        var pos = UICamera.mainCamera.ViewportToScreenPoint(viewPort) * (480f / Screen.height);
        // With the custom option on, the stored crosshair type's name is the sprite name.
        // Otherwise the sprite depends on the active weapon: ripples for the RGP40 and Crosshair2
        // for the rest.
        if (OptionsStorage.IsCustomCrosshair)
        {
            _crossHairSprite.spriteName = OptionsStorage.CrosshairType.ToString();
        }
        else
        {
            if (_activeWeapon is GrenadeLauncherRGP40)
            {
                _crossHairSprite.spriteName = CrosshairType.WaterRipples2Circle.ToString();
            }
            else
            {
                _crossHairSprite.spriteName = CrosshairType.Crosshair2.ToString();
            }
        }
        Crosshair.transform.localPosition = pos;
        _crossHairSprite.alpha = 1;
        Crosshair.transform.localScale = Vector3.one;
        // Running tweens are killed first so that repeated calls restart from full alpha and scale
        // 1 instead of stacking. Each call then fades the crosshair to 0 and grows it to 1.5 over
        // 0.5 s.
        HOTween.Kill(_crossHairSprite);
        HOTween.Kill(Crosshair.transform);
        HOTween.To(_crossHairSprite, 0.5f, "alpha", 0);
        HOTween.To(Crosshair.transform, 0.5f, "localScale", Vector3.one * 1.5f);
    }

    /// <summary>
    /// Does nothing for the weapon that is already active. A weapon not yet owned is added with its
    /// type's button, which slides from x 200 to 104 over 0.3 s. All other owned buttons reset to
    /// small scale and a white background, and the chosen one tweens to 0.3 and turns red.
    /// </summary>
    public void SetWeapon(Weapon weapon)
    {
        if (weapon == Instance._activeWeapon)
        {
            return;
        }

        if (!_weapons.ContainsKey(weapon))
        {
            var weaponBtn = Instance._weaponButtons.Single(w => w.Key == weapon.GetType()).Value;
            Instance._weapons.Add(weapon, weaponBtn);

            NGUITools.SetActive(weaponBtn, true);
            var hidePos = new Vector3(WeaponBtnHidePos, weaponBtn.gameObject.transform.localPosition.y,
									  weaponBtn.gameObject.transform.localPosition.z);
            var showPos = new Vector3(WeaponBtnShowPos, weaponBtn.gameObject.transform.localPosition.y,
									  weaponBtn.gameObject.transform.localPosition.z);
            weaponBtn.gameObject.transform.localPosition = hidePos;
            HOTween.To(weaponBtn.transform, 0.3f, "localPosition", showPos);
        }

        foreach (var wButton in Instance._weapons.Where(w => w.Key != weapon).Select(w => w.Value))
        {
            // Kills the previous selection tween by its id so that it stops growing a button that
            // is now deselected.
            HOTween.Kill("WeaponBtnScale");
            wButton.transform.localScale = WeaponBtnScale;
            wButton.transform.FindChild("Background").GetComponent<UIWidget>().color = Color.white;
        }

        var selectedWeaponBtn = Instance._weapons.Single(w => weapon == w.Key).Value;
        HOTween.To(selectedWeaponBtn.transform, 0.2f, new TweenParms().Prop("localScale", SelectedWeaponBtnScale)
			.Id("WeaponBtnScale"));
        selectedWeaponBtn.transform.FindChild("Background").GetComponent<UIWidget>().color = Color.red;

        Instance._activeWeapon = weapon;
    }

    public void ClearWeapons()
    {
        foreach (var wButton in Instance._weapons)
        {
            SwitchWeaponButton(wButton.Value, false);
        }
        Instance._weapons.Clear();
    }

    /// <summary>
    /// Snaps the x position without a tween and sets the active state to match, so a hidden button
    /// sits at 200 and a shown one at 104.
    /// </summary>
    private static void SwitchWeaponButton(GameObject weaponBtn, bool state)
    {
        var pos = weaponBtn.transform.localPosition;
        weaponBtn.transform.localPosition = new Vector3(
			state ? (float)WeaponBtnShowPos : WeaponBtnHidePos, pos.y, pos.z);
        NGUITools.SetActive(weaponBtn, state);
    }

    /// <summary>
    /// Screen pixels of the player; the depth component is dropped by the conversion to Vector2.
    /// </summary>
    public static Vector2 PlayerScreenProjection
    {
        get
        {
            return Camera.main.WorldToScreenPoint(Player.Instance.transform.position);
        }
    }

    /// <summary>
    /// Takes a cached trail and parents it under the bottom-left anchor at z -1. Because the method
    /// is static, it runs the animation as a coroutine on Instance.
    /// </summary>
    public static void ShowBladeTrail(Vector2 from, Vector2 to)
    {
        var trail = Cache.Get<BladeTrail>(CommonResources.Instance.BladeTrail);
        trail.Enabled = true;
        trail.transform.parent = Instance.BottomLeft;
        trail.transform.localPosition = new Vector3(0, 0, -1);
        trail.transform.localScale = Vector3.one;
        Instance.StartCoroutine(BladeTrailCoroutine(trail, from, to));
    }

    /// <summary>
    /// Points are scaled to UI units the same way as the crosshair. The first loop extends the end
    /// point from "from" to "to" in about 1/6 s, about 10 frames at 60 fps. The second fades white
    /// to transparent in about 0.5 s, and then the trail returns to the cache.
    /// </summary>
    private static IEnumerator BladeTrailCoroutine(BladeTrail trail, Vector2 from, Vector2 to)
    {
        var line = trail.Line;
        from *= 480f / Screen.height;
        to *= 480f / Screen.height;
        line.SetPosition(0, from);

        for (var i = 0f; i < 1f; i += Time.deltaTime * 6)
        {
            line.SetPosition(1, Vector2.Lerp(from, to, i));
            yield return null;
        }

        for (var i = 0f; i < 1f; i += Time.deltaTime * 2)
        {
            var color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), i);
            line.SetColors(color, color);
            yield return null;
        }

        Cache.Put(trail);
    }

    /// <summary>
    /// Starts the label refresh by name. After 0.1 s it reapplies IsPauseShow to sync the pause
    /// button, hides every weapon button, then shows only the owned ones.
    /// </summary>
    public override void Show(float time = 0.5f)
    {
        base.Show(time);
        StartCoroutine(UpdateLabelCoroutineName);

        this.DelayedStart(() =>
            {
                IsPauseShow = IsPauseShow;

                foreach (var wBtn in _weaponButtons.Values)
                {
                    SwitchWeaponButton(wBtn, false);
                }

                foreach (var w in _weapons.Values)
                {
                    SwitchWeaponButton(w, true);
                }
            }, 0.1f);
    }

    /// <summary>
    /// Stops the refresh and destroys any child objects named "BladeTrail" before the base hide
    /// runs.
    /// </summary>
    public override void Hide(float time = 0.5f)
    {
        StopCoroutine(UpdateLabelCoroutineName);
        var bladeTrails = transform.FindChildsRecursively("BladeTrail");
        foreach (var bladeTrail in bladeTrails)
        {
            Destroy(bladeTrail.gameObject);
        }
        base.Hide(time);
    }

    /// <summary>
    /// The value is stored even when the button is missing, so Show can reapply it later.
    /// </summary>
    public bool IsPauseShow
    {
        get { return _isPauseShow; }
        set
        {
            _isPauseShow = value;
            if (PauseImageBtn != null)
            {
                NGUITools.SetActive(PauseImageBtn.gameObject, value);
            }
        }
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException if the weapon is not owned; otherwise its button is
    /// hidden at once and the entry is dropped.
    /// </summary>
    public void RemoveWeapon(Weapon weapon)
    {
        var weaponBtn = _weapons[weapon];
        SwitchWeaponButton(weaponBtn, false);
        _weapons.Remove(weapon);
    }
}
