/*
 * Runs one endless-run session in a Unity scene, from the optional intro movie and cave-collapse
 * opening through play, pause, death and replay. Awake subscribes handlers to static gameplay
 * events such as traps, enemy attacks and deaths, pickups, weapon and animation signals, and
 * player input, and OnDestroy removes the same set. Those handlers turn the events into player
 * actions, damage effects, loot drops, weapon switching and per-cause damage counts. UI callbacks
 * from the HUD, pause, game-over, message-box and store windows pause the game by setting
 * Time.timeScale to PauseTimeScale and resume it by restoring TimeScale. Run statistics, unlocks
 * and Flurry analytics events are written to OptionsStorage and Flurry on pause, death and exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;
using Object = UnityEngine.Object;
using Ray = UnityEngine.Ray;

public class Game : MonoBehaviour
{
    #region Events

    /// <summary>
    /// Raised by DoReplaying when at least one handler is attached.
    /// </summary>
    public static event Action Replaying;

    #endregion

    #region Constants

    /// <summary>
    /// Length of the training stretch that a run started with the tutorial option on includes;
    /// Distance subtracts it and IsPostTutorialRun ends once it is passed.
    /// </summary>
    private const int TrainingRunDistance = 1500;
    /// <summary>
    /// Time scale used while paused; TutorialOnSkip compares against it with Mathf.Approximately to
    /// tell whether the game was already paused.
    /// </summary>
    public const float PauseTimeScale = 0.0000001f;

    #endregion

    #region Public Vars

    public CommonResources Common;
    public LevelResources Level;

    #endregion

    #region Private Vars
    /// <summary>
    /// Cached from Player.Instance in Start; every handler that uses it assumes Start has run.
    /// </summary>
    private Player _player;
    private RoadController _roadController;
    private GameObject _sliceTrail;
    /// <summary>
    /// Kills in the current run; reset by Dispose, counted in EnemyOnDied.
    /// </summary>
    private int _killsCount;
    /// <summary>
    /// Kills made while the current weapon was a Machete, counted at the moment each enemy dies.
    /// </summary>
    private int _killsCountWithMachete;
    private int _rubiesCollected;
    /// <summary>
    /// Values already added to the OptionsStorage totals by the last WriteStatistics call, so the
    /// next call adds only the increase.
    /// </summary>
    private float _writtenDistance;
    private int _writtenKills;
    private int _writtenRubies;
    /// <summary>
    /// Static, so IsPostTutorialRun and Distance can read it; set by InitRun from the tutorial
    /// option at the start of each run.
    /// </summary>
    private static bool _isPostTutorialRun;
    /// <summary>
    /// Qualifying kills left before the next bonus drop; seeded from OptionsStorage.BonusFreq in
    /// InitRun and EnemyOnDied.
    /// </summary>
    private int _bonusFrequencyCounter;
    /// <summary>
    /// True when the tutorial skip prompt was opened while the game was already paused, so
    /// answering No leaves it paused.
    /// </summary>
    private bool _pressedSkipOnPause;
    /// <summary>
    /// Hits taken per cause in the current run, sent to Flurry on death; InitRun seeds every cause
    /// with zero, and the handlers' ++ needs that key to exist.
    /// </summary>
    private readonly Dictionary<Constants.Flurry.DeathStatisticsCause, int> DamageSource = new Dictionary<Constants.Flurry.DeathStatisticsCause, int>();

    #endregion

    #region Properties

    /// <summary>
    /// Normal time scale restored after each pause; Awake sets it to 1.
    /// </summary>
    public static float TimeScale { get; set; }

    /// <summary>
    /// True only during the training stretch of a run started with the tutorial on: with the flag
    /// set, a player at 900 gets true and one at 1600 gets false.
    /// </summary>
    public static bool IsPostTutorialRun
    {
        get
        {
            return _isPostTutorialRun && Player.Instance.Distance < TrainingRunDistance;
        }
    }

    /// <summary>
    /// Distance without the training stretch: a tutorial run at 2000 reports 500, and at 1000
    /// reports 0 because of the clamp; other runs report the player's distance unchanged.
    /// </summary>
    public static float Distance
    {
        get
        {
            return _isPostTutorialRun
                       ? Mathf.Max(Player.Instance.Distance - TrainingRunDistance, 0)
                       : Player.Instance.Distance;
        }
    }

    #endregion

    #region Unity messages

    /// <summary>
    /// Resets the time scale and subscribes all gameplay handlers before Start; the input handlers
    /// added here are later removed and re-added by TutorialOnStart and TutorialOnStop.
    /// </summary>
    private void Awake()
    {
        TimeScale = 1;
        _roadController = (RoadController) FindObjectOfType(typeof (RoadController));

        ObstacleBlock.Trap += ObstacleBlockOnTrap;
        Mobility.Contact += MobilityOnContact;
        Enemy.Attacked += EnemyOnAttacked;
        Enemy.Died += EnemyOnDied;
        Fork.WrongTurn += ForkOnWrongTurn;
        PickUp.Collect += PickUpOnCollect;
        PlayerController.Swipe += PlayerControllerOnSwipe;
        PlayerController.Shot += PlayerControllerOnShot;
        PlayerController.Shift += PlayerControllerOnShift;
        Player.Died += PlayerOnDied;
        PlayerModelController.LegOnGround += PlayerModelControllerOnLegOnGround;
        PlayerModelController.DetachMagazine += PlayerModelControllerOnDetachMagazine;
        PlayerModelController.ThrowMagazine += PlayerModelControllerOnThrowMagazine;
        PlayerModelController.GetMagazine += PlayerModelControllerOnGetMagazine;
        PlayerModelController.AttachMagazine += PlayerModelControllerOnAttachMagazine;
        PlayerModelController.Shot += PlayerModelControllerOnShot;
        Weapon.MagazineEmptied += WeaponOnMagazineEmptied;
        Weapon.OutOfRounds += WeaponOnOutOfRounds;
        Weapon.Hit += WeaponOnHit;
    }

    /// <summary>
    /// Detaches every static event handler added in Awake so that events raised after this object
    /// is destroyed do not reach it.
    /// </summary>
    private void OnDestroy()
    {
        ObstacleBlock.Trap -= ObstacleBlockOnTrap;
        Mobility.Contact -= MobilityOnContact;
        Enemy.Attacked -= EnemyOnAttacked;
        Enemy.Died -= EnemyOnDied;
        Fork.WrongTurn -= ForkOnWrongTurn;
        PickUp.Collect -= PickUpOnCollect;
        PlayerController.Swipe -= PlayerControllerOnSwipe;
        PlayerController.Shot -= PlayerControllerOnShot;
        PlayerController.Shift -= PlayerControllerOnShift;
        Player.Died -= PlayerOnDied;
        PlayerModelController.LegOnGround -= PlayerModelControllerOnLegOnGround;
        PlayerModelController.DetachMagazine -= PlayerModelControllerOnDetachMagazine;
        PlayerModelController.ThrowMagazine -= PlayerModelControllerOnThrowMagazine;
        PlayerModelController.GetMagazine -= PlayerModelControllerOnGetMagazine;
        PlayerModelController.AttachMagazine -= PlayerModelControllerOnAttachMagazine;
        PlayerModelController.Shot -= PlayerModelControllerOnShot;
        Weapon.MagazineEmptied -= WeaponOnMagazineEmptied;
        Weapon.OutOfRounds -= WeaponOnOutOfRounds;
        Weapon.Hit -= WeaponOnHit;
    }

    /// <summary>
    /// Keeps the player disabled behind the background until a run begins, wires the HUD and dialog
    /// callbacks, then calls Init, which either plays the intro movie or starts the run at once.
    /// </summary>
    private void Start()
    {
        _player = Player.Instance;
        _player.Enabled = false;
        GameUI.ShowBackground();

        HUD hud = GameUI.HUD;
        hud.PauseButtonClicked += PauseOn;
        hud.SelectWeapon += HudOnSelectWeapon;
        hud.ReloadWeapon += HudOnReloadWeapon;
        hud.RubyClicked += HudOnRubyClicked;

        GameUI.PauseDialog.PauseClosed += HUDOnPauseClosed;
        GameUI.GameOverDialog.ButtonClicked += GameOverOnClosed;
        // When the intro movie ends, the run starts from here; Init takes this path only the first
        // time the movie is shown.
        GameUI.IntroMovie.MovieEnded += d =>
                                                {
                                                    GameUI.IntroMovie.Hide(0.5f);
                                                    InitRun();
                                                }; 

        Init();
        Flurry.StartSession();
    }

    /// <summary>
    /// Acts only when the app goes to the background; resuming it does nothing here.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            return;
        }

        // Opens the pause dialog only if the HUD is showing and the tutorial is not, so the
        // tutorial and open dialogs are left as they are.
        if (GameUI.HUD.IsVisible && !GameUI.Tutorial.IsShow)
        {
            PauseOn();
        }

        // The distance is logged with the background cause even when the pause dialog was not
        // opened.
        var flurryData = new Dictionary<string, string>(2)
                             {
                                 {"Distance", Distance.ToString()},
                                 {
                                     "Cause",
                                     Constants.Flurry.DistanceRunParam.Appbackground.ToString()
                                 }
                             };

        Flurry.LogEventWithParameters(Constants.Flurry.DistanceRun, flurryData);
    }

    private void OnApplicationQuit()
    {
        Flurry.EndSession();
    }

    #endregion

    #region Actions

    /// <summary>
    /// Up swipes jump and down swipes crouch; left and right swipes are ignored here.
    /// </summary>
    private void PlayerControllerOnSwipe(FingerGestures.SwipeDirection swipeDirection)
    {
        if (swipeDirection == FingerGestures.SwipeDirection.Up)
        {
            _player.Jump();
        }
        else if (swipeDirection == FingerGestures.SwipeDirection.Down)
        {
            _player.Crouch();
        }
    }

    /// <summary>
    /// Pauses the game and asks whether to open the ruby store; ignored while the tutorial is
    /// shown.
    /// </summary>
    private void HudOnRubyClicked()
    {
        if (GameUI.Tutorial.IsShow) return;

        Time.timeScale = PauseTimeScale;
        GameUI.ShowBackground(0.5f);
        Audio.StopSounds();
        PlayerController.Instance.Enabled = false;
        GameUI.HUD.Hide(0.5f);
        GameUI.MessageBox.Show2Button("Would you like to get more Rubies?", "Yes", "No");
        // Subscribed for one answer only; HUDOnRubyConfirmationClicked removes itself first.
        GameUI.MessageBox.Clicked +=
            HUDOnRubyConfirmationClicked;
    }

    /// <summary>
    /// Yes keeps the game paused and opens the in-app store, whose Closed event resumes play; No
    /// resumes play at once.
    /// </summary>
    private void HUDOnRubyConfirmationClicked(string result)
    {
        GameUI.MessageBox.Clicked -= HUDOnRubyConfirmationClicked;
        GameUI.MessageBox.Hide(0.5f);
        if (result == "Yes")
        {
            GameUI.StoreWindow.InAppStore.Show(0.5f);
            GameUI.StoreWindow.InAppStore.Closed += InAppStoreOnClosed;

            var flurryData = new Dictionary<string, string>(1)
                                 {
                                     {
                                         "Source",
                                         Constants.Flurry.InAppClickSourceParam.HUD.
                                             ToString()
                                         }
                                 };

            Flurry.LogEventWithParameters(Constants.Flurry.InAppClick, flurryData);
        }
        else
        {
            Time.timeScale = TimeScale;
            GameUI.HideBackground(0.5f);
            GameUI.HUD.Show(0.5f);
            PlayerController.Instance.Enabled = true;
        }
    }

    /// <summary>
    /// Undoes the pause set by HudOnRubyClicked after the store closes, and detaches itself so the
    /// store does not call it again.
    /// </summary>
    private void InAppStoreOnClosed(InAppStoreWindow inAppStoreWindow)
    {
        GameUI.StoreWindow.InAppStore.Closed -= InAppStoreOnClosed;
        Time.timeScale = TimeScale;
        GameUI.StoreWindow.InAppStore.Hide(0.5f);
        GameUI.HideBackground(0.5f);
        GameUI.HUD.Show(0.5f);
        PlayerController.Instance.Enabled = true;
    }

    /// <summary>
    /// Firearms with an empty magazine or mid-reload ignore the tap entirely, with no crosshair and
    /// no attack; other weapons attack at the screen position without a crosshair.
    /// </summary>
    private void PlayerControllerOnShot(Vector2 position)
    {
        if (_player.Weapon is Firearms)
        {
            if (_player.Weapon.Magazine == 0 || _player.IsReloading)
                return;

            // The crosshair is placed in viewport coordinates converted from the tap's screen
            // position.
            GameUI.HUD.ShowCrosshair(Camera.main.ScreenToViewportPoint(position));
        }
        
        _player.Attack(position);
    }

    /// <summary>
    /// Animation callback: each foot contact plays a random step sound.
    /// </summary>
    private void PlayerModelControllerOnLegOnGround()
    {
        Audio.PlayRandomStep();
    }

    /// <summary>
    /// The four magazine callbacks below come from the model's reload animation and act only when
    /// the current weapon is the grenade launcher; other weapons ignore them.
    /// </summary>
    private void PlayerModelControllerOnDetachMagazine()
    {
        var grenadeLauncher = Player.Instance.Weapon as GrenadeLauncherRGP40;
        if (grenadeLauncher != null)
        {
            grenadeLauncher.DetachMagazine(Player.Instance.LeftPalm);
        }
    }

    private void PlayerModelControllerOnThrowMagazine()
    {
        var grenadeLauncher = Player.Instance.Weapon as GrenadeLauncherRGP40;
        if (grenadeLauncher != null)
        {
            grenadeLauncher.ThrowMagazine();
        }
    }

    /// <summary>
    /// Builds a new magazine in the player's left palm and hands it to the launcher before
    /// AttachMagazine is called.
    /// </summary>
    private void PlayerModelControllerOnGetMagazine()
    {
        var grenadeLauncher = Player.Instance.Weapon as GrenadeLauncherRGP40;
        if (grenadeLauncher != null)
        {
            var magazine = GrenadeLauncherRGP40Magazine.BuildMagazine(Player.Instance.LeftPalm);
            grenadeLauncher.SetNewMagazine(magazine);
        }
    }

    private void PlayerModelControllerOnAttachMagazine()
    {
        var grenadeLauncher = Player.Instance.Weapon as GrenadeLauncherRGP40;
        if (grenadeLauncher != null)
        {
            grenadeLauncher.AttachMagazine();
        }
    }

    /// <summary>
    /// Animation callback, so the shot fires at the moment set by the model animation and not at
    /// the tap.
    /// </summary>
    private void PlayerModelControllerOnShot()
    {
        _player.Shoot();
    }

    /// <summary>
    /// Sets any achievement flags the run has earned, then shows the game-over dialog, logs damage
    /// per cause and saves statistics.
    /// </summary>
    private void PlayerOnDied()
    {
        #region Checking Unlocks

        // Unlocks are one-way: each flag is only ever set to true, and only once its threshold is
        // met.
        if (!OptionsStorage.Kill100EnemyUnlocked && _killsCount >= 100)
        {
            OptionsStorage.Kill100EnemyUnlocked = true;
        }

        if (!OptionsStorage.Kill10EnemyMacheteUnlocked && _killsCountWithMachete >= 10)
        {
            OptionsStorage.Kill10EnemyMacheteUnlocked = true;
        }

        if (!OptionsStorage.Kill50EnemyMacheteUnlocked && _killsCountWithMachete >= 50)
        {
            OptionsStorage.Kill50EnemyMacheteUnlocked = true;
        }

        if (!OptionsStorage.Kill100EnemyMacheteUnlocked && _killsCountWithMachete >= 100)
        {
            OptionsStorage.Kill100EnemyMacheteUnlocked = true;
        }

        // These checks use the raw player distance, so a tutorial run's training stretch counts
        // toward them.
        if (!OptionsStorage.Run10000Unlocked && _player.Distance >= 10000)
        {
            OptionsStorage.Run10000Unlocked = true;
        }

        if (!OptionsStorage.Run25000Unlocked && _player.Distance >= 25000)
        {
            OptionsStorage.Run25000Unlocked = true;
        }

        if (!OptionsStorage.ShotgunFoundUnlocked && _player.Weapons.OfType<Shotgun>().Any())
        {
            OptionsStorage.ShotgunFoundUnlocked = true;
        }

        if (!OptionsStorage.GrenadeLauncherFoundUnlocked && _player.Weapons.OfType<GrenadeLauncherRGP40>().Any())
        {
            OptionsStorage.GrenadeLauncherFoundUnlocked = true;
        }
        #endregion

        PlayerController.Instance.Enabled = false;
        GameUI.HUD.Hide();
        // The dialog also receives the raw distance, while the Flurry event below receives the
        // adjusted Distance.
        GameUI.GameOverDialog.Show(Player.Instance.Distance, Player.Instance.Ruby, _killsCount);

        // One entry per damage cause with its count, plus a Distance entry added after the loop.
        var flurryData = new Dictionary<string, string>(DamageSource.Count);
        foreach (var pair in DamageSource)
        {
            flurryData[pair.Key.ToString()] = pair.Value.ToString();
        }

        flurryData["Distance"] = Distance.ToString();

        Flurry.LogEventWithParameters(Constants.Flurry.DeathStatistics, flurryData);
        WriteStatistics();
    }

    /// <summary>
    /// Any wrong turn costs health, but only pit and river forks are counted by cause.
    /// </summary>
    private void ForkOnWrongTurn(BlockBase blockBase, Place place)
    {
        _player.HealthDecrease();
        Audio.PlayPainSound();
        if (blockBase is PitFork)
        {
            DamageSource[Constants.Flurry.DeathStatisticsCause.Pit]++;
        }
        else if (blockBase is RiverFork)
        {
            DamageSource[Constants.Flurry.DeathStatisticsCause.Waterfall]++;
        }
    }

    /// <summary>
    /// Boulders die only to the grenade launcher and other weapons' hits leave them untouched;
    /// every other enemy dies to any weapon.
    /// </summary>
    private void WeaponOnHit(Enemy enemy, Weapon weapon)
    {
        if (enemy is Boulder)
        {
            //Boulder can be demolished by GrenadeLauncher only
            if (weapon is GrenadeLauncherRGP40)
            {
                enemy.Die(weapon);
            }
        }
        else
        {
            enemy.Die(weapon);
        }
    }

    /// <summary>
    /// An emptied magazine starts a reload at once.
    /// </summary>
    private void WeaponOnMagazineEmptied()
    {
        Player.Instance.Reload();
    }

    /// <summary>
    /// With no rounds left, switches to the strongest weapon the player still holds.
    /// </summary>
    private void WeaponOnOutOfRounds()
    {
        SelectWeapon(_player.Weapons.GetMostPowerful());
    }

    /// <summary>
    /// A boulder that rolls into a person kills them; no weapon is passed because no weapon dealt
    /// the blow.
    /// </summary>
    private void MobilityOnContact(Mobility sender, Entity entity)
    {
        if (sender is Boulder && entity is People)
        {
            ((People) entity).Die(null);
        }
    }

    /// <summary>
    /// Traps are ignored while input is disabled, such as during the opening scene, pauses and
    /// dialogs.
    /// </summary>
    private void ObstacleBlockOnTrap(ObstacleBlock obstacle)
    {
        if (!PlayerController.Instance.Enabled)
        {
            return;
        }

        if (obstacle is Threshold)
        {
            _player.Stumble();
            Audio.PlaySoundAudioClip(AudioContainer.Instance.HitTreshold);
            Audio.PlayPainSound();
            // Thresholds hit low, so the blood ray starts half a unit above the player and points
            // up.
            var ray = new Ray(_player.transform.position + _player.transform.up * 0.5f, _player.transform.up);
            VisualizeDamage(ray);
            DamageSource[Constants.Flurry.DeathStatisticsCause.Threshold]++;
        }
        else if (obstacle is Overhang)
        {
            _player.HitOverhang();
            Audio.PlaySoundAudioClip(AudioContainer.Instance.Hit);
            Audio.PlayPainSound();
            // Overhangs hit the head, so the ray starts two units up and points backward.
            var ray = new Ray(_player.transform.position + _player.transform.up * 2, -_player.transform.forward);
            VisualizeDamage(ray);
            DamageSource[Constants.Flurry.DeathStatisticsCause.Overhang]++;
        }
    }

    /// <summary>
    /// Applies an enemy hit as damage, sound, blood and, for boulders, a knock-back; ignored while
    /// input is disabled.
    /// </summary>
    private void EnemyOnAttacked(Enemy enemy)
    {
        if (!PlayerController.Instance.Enabled)
        {
            return;
        }

        _player.HealthDecrease();
        Audio.PlaySoundAudioClip(enemy.AttackSound.GetRandomItem());
        Audio.PlayPainSound();

        // Points the blood ray from the enemy toward the player, starting at head height.
        var ray = new Ray(_player.transform.position + _player.transform.up * 2,
                          _player.transform.position - enemy.transform.position);
        VisualizeDamage(ray);

        if (enemy is Boulder)
        {
            // The rebound is skipped once health reaches zero; it uses the boulder's local x
            // position.
            if (_player.Health > 0)
            {
                _player.Rebound(enemy.transform.localPosition.x);
            }
            DamageSource[Constants.Flurry.DeathStatisticsCause.Boulder]++;
        }

        // Boulders are counted above and kinds of enemy are counted here; each listed type adds to
        // its own cause.
        if (enemy is Orc)
        {
            DamageSource[Constants.Flurry.DeathStatisticsCause.Orc]++;
        }
        else if (enemy is Bat)
        {
            DamageSource[Constants.Flurry.DeathStatisticsCause.Bat]++;
        }
        else if (enemy is Zombie)
        {
            DamageSource[Constants.Flurry.DeathStatisticsCause.Zombie]++;
        }
        else if (enemy is Werewolf)
        {
            DamageSource[Constants.Flurry.DeathStatisticsCause.Werewolf]++;
        }
    }


    /// <summary>
    /// Restarts the session in place: logs the distance reached, tears the run down with Dispose
    /// and builds a new one with Init.
    /// </summary>
    private void Replay()
    {
        // Ads are hidden and their ids fetched again only when an AdsManager exists.
        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.Hide();
            AdsManager.Instance.RunGetIdsFromService();
        }

        var flurryData = new Dictionary<string, string>(2)
                             {
                                 {"Distance", Distance.ToString()},
                                 {
                                     "Cause",
                                     Constants.Flurry.DistanceRunParam.Replay.ToString()
                                     }
                             };

        Flurry.LogEventWithParameters(Constants.Flurry.DistanceRun, flurryData);

        Dispose();
        Init();
    }

    /// <summary>
    /// The weapon must be Firearms or the cast fails; the saved total is magazine plus reserve
    /// rounds, and saving is skipped while the tutorial is shown.
    /// </summary>
    private void PickUpBullets(Weapon weapon, int bulletsCount)
    {
        ((Firearms) weapon).AddRounds(bulletsCount);

        if (!GameUI.Tutorial.IsShow)
        {
            OptionsStorage.SetRounds(weapon.name, weapon.Magazine + weapon.Rounds);
        }
    }

    /// <summary>
    /// Applies a pickup by its runtime type, then removes it from the road and animates it on the
    /// HUD.
    /// </summary>
    private void PickUpOnCollect(PickUp pickUp)
    {
        if (pickUp is Ruby)
        {
            // Rubies go both to the run counter used for statistics and to the player's own ruby
            // total.
            _rubiesCollected += pickUp.Value;
            _player.Ruby += pickUp.Value;
            Audio.PlaySoundAudioClip(pickUp.PickupSound);
        }
        else if (pickUp is AidKit)
        {
            // At full health an aid kit heals nothing and plays no sound, but it is still disposed
            // below.
            if (_player.Health < _player.MaxHealth)
            {
                Audio.PlaySoundAudioClip(pickUp.PickupSound);
                _player.HealthIncrease(10);
            }
        }
        else if (pickUp is BulletsPickup)
        {
            // Bullets go to the firearm whose BulletsType has exactly the same runtime type as
            // this pickup; with no such weapon they are lost.
            var weapon = _player.Weapons.Find(w => w is Firearms && w.BulletsType.GetType() == pickUp.GetType());
            if (weapon != null)
            {
                PickUpBullets(weapon, pickUp.Value);

                Audio.PlayRandomAmmoPickup();
            }
        }
        else if (pickUp is WeaponPickup)
        {
            // Weapons are matched by object name: a new one is created, loaded, selected and
            // recorded, while one already owned gets a full magazine's worth of rounds.
            var weapon = _player.Weapons.Find(w => w.name == pickUp.name);
            var weaponPickup = (WeaponPickup) pickUp;
            if (weapon == null)
            {
                weapon = Weapon.CreateWeapon(weaponPickup, Common);
                // A pickup value of zero or less loads one full magazine instead.
                PickUpBullets(weapon, pickUp.Value > 0 ? pickUp.Value : weapon.MagazineCapacity);
                Audio.PlaySoundAudioClip(pickUp.PickupSound);
                
                SelectWeapon(weapon);
                if (!GameUI.Tutorial.IsShow)
                {
                    OptionsStorage.SetPickedWeapon(weaponPickup);

                    if (pickUp is ShotgunPickup)
                    {
                        var flurryData = new Dictionary<string, string>(1)
                                             {
                                                 {
                                                     "Param",
                                                     Constants.Flurry.
                                                         WeaponFoundParam.Shotgun
                                                         .ToString()
                                                     }
                                             };

                        Flurry.LogEventWithParameters(Constants.Flurry.WeaponFound, flurryData);
                    }
                    else if (pickUp is GrenadeLauncherRGP40Pickup)
                    {
                        var flurryData = new Dictionary<string, string>(1)
                                             {
                                                 {
                                                     "Param",
                                                     Constants.Flurry.
                                                         WeaponFoundParam.
                                                         GrenadeLauncher
                                                         .ToString()
                                                     }
                                             };

                        Flurry.LogEventWithParameters(Constants.Flurry.WeaponFound, flurryData);
                    }

                    // Outside the tutorial, the weapon info table opens half a second after the
                    // pickup.
                    this.DelayedStart(ShowWeaponInfo, 0.5f);
                }
                
            }
            else PickUpBullets(weapon, weapon.MagazineCapacity);

            //Дизейблим анлоченый пикап : )
            foreach (Object o in FindObjectsOfType(pickUp.GetType()))
            {
                // Every other pickup of the same weapon type in the scene is disposed too, leaving
                // this one to the Dispose call below.
                if (o == pickUp) continue;
                ((WeaponPickup) o).Dispose();
            }
        }

        pickUp.Dispose();
        GameUI.HUD.AnimatePickUp(pickUp);
    }

    /// <summary>
    /// Pauses on the weapon info table and detaches the shot handler so taps on the table do not
    /// fire.
    /// </summary>
    private void ShowWeaponInfo()
    {
        Time.timeScale = PauseTimeScale;
        NGUITools.SetActive(GameUI.WeaponInfoTable.gameObject, true);
        GameUI.WeaponInfoTable.Closed += HideWeaponInfo;
        GameUI.WeaponInfoTable.Init();
        PlayerController.Shot -= PlayerControllerOnShot;
    }

    /// <summary>
    /// Resumes time and closes the table, then re-attaches the shot handler at the end of the frame
    /// so input from this frame does not reach it.
    /// </summary>
    private void HideWeaponInfo(WeaponInfoTable sender)
    {
        Time.timeScale = TimeScale;
        NGUITools.SetActive(sender.gameObject, false);
        sender.Closed -= HideWeaponInfo;
        this.DelayedStart(() => PlayerController.Shot += PlayerControllerOnShot, new WaitForEndOfFrame());
    }

    /// <summary>
    /// Switches to the chosen weapon if it has any rounds or is cold steel; otherwise falls back to
    /// the strongest weapon through SelectWeapon.
    /// </summary>
    private void HudOnSelectWeapon(Weapon weapon)
    {
        if (weapon.Rounds + weapon.Magazine > 0 || weapon is Coldarms)
        {
            _player.SetWeapon(weapon);
        }
        else
        {
            SelectWeapon(_player.Weapons.GetMostPowerful());
        }
    }

    /// <summary>
    /// Reloads only when the magazine is not full and reserve rounds remain; otherwise only a click
    /// plays.
    /// </summary>
    private void HudOnReloadWeapon(Weapon weapon)
    {
        if (weapon.Magazine != weapon.MagazineCapacity && weapon.Rounds != 0)
        {
            _player.Reload();
        }
        else
        {
            Audio.PlayButtonClick();
        }
    }

    /// <summary>
    /// Sets the weapon on both HUD and player when it can be used; an empty firearm is replaced by
    /// the strongest weapon, and nothing changes if that is the same empty weapon.
    /// </summary>
    private void SelectWeapon(Weapon weapon)
    {
        if (weapon.Rounds + weapon.Magazine > 0 || weapon is Coldarms)
        {
            GameUI.HUD.SetWeapon(weapon);
            _player.SetWeapon(weapon);
        }
        else
        {
            var mostPowerfulWeapon = _player.Weapons.GetMostPowerful();
            if (mostPowerfulWeapon != weapon)
            {
                _player.SetWeapon(mostPowerfulWeapon);
                GameUI.HUD.SetWeapon(mostPowerfulWeapon);
            }
        }
    }

    #endregion

    /// <summary>
    /// Spawns a blood splash along the ray and punches the camera in the ray's direction.
    /// </summary>
    public void VisualizeDamage(Ray location)
    {
        var blood = Common.Blood.Build<Blood>();
        blood.Splash(location);

        CameraEffects.Punch(location.direction, 1);
        CameraEffects.ShowBloodSplash();
    }

    /// <summary>
    /// Tears down the current run; the written counters are zeroed with the live ones so the next
    /// WriteStatistics adds the new run's values from scratch.
    /// </summary>
    private void Dispose()
    {
        PlayerCameraTracker.Enabled = false;
        _player.Dispose();
        _roadController.Clear();
        GameUI.HUD.ClearWeapons();
        _killsCount = _killsCountWithMachete = _rubiesCollected = 0;
        _writtenKills = _writtenRubies = 0;
        _writtenDistance = 0;
        GameUI.HUD.Hide(0);
    }

    /// <summary>
    /// Shows the intro movie at most once, since the flag is cleared before it plays; on that path
    /// the run starts when the movie ends.
    /// </summary>
    private void Init()
    {
        if (OptionsStorage.IsShowIntroMovie)
        {
            OptionsStorage.IsShowIntroMovie = false;
            this.DelayedStart(IntroMovie, 0.5f);
        }
        else
        {
            InitRun();
        }
    }

    /// <summary>
    /// Builds a new run: tutorial wiring, road, player, music, opening scene, camera and input, the
    /// bonus countdown and the damage counters.
    /// </summary>
    private void InitRun()
    {
        if (OptionsStorage.Tutorial)
        {
            // Removed before being added so that repeated runs do not attach the tutorial handlers
            // twice.
            GameUI.Tutorial.Start -= TutorialOnStart;
            GameUI.Tutorial.Stop -= TutorialOnStop;
            GameUI.Tutorial.Start += TutorialOnStart;
            GameUI.Tutorial.Stop += TutorialOnStop;

            _isPostTutorialRun = true;
        }
        else
        {
            _isPostTutorialRun = false;
        }

        _roadController.Init(false);
        _player.Enabled = true;
        _player.SetBlock(_roadController.Builder.FirstBlock);
        _player.Init();
        Audio.PlayMusicAudioClip(AudioContainer.Instance.GameMusic);
        BeginScene();

        PlayerCameraTracker.Instance.Init();
        PlayerCameraTracker.Enabled = true;
        PlayerCameraTracker.Instance.CurrentCameraViewType = PlayerCameraTracker.CameraViewType.ThirdPerson;
        PlayerController.Instance.Init();

        // The first bonus drop comes after a random number of qualifying kills taken from the
        // BonusFreq pair.
        _bonusFrequencyCounter = NGUITools.RandomRange(OptionsStorage.BonusFreq[0], OptionsStorage.BonusFreq[1]);

        OptionsStorage.TotalRuns++;
        // Puts every damage cause back to zero, which also creates the keys the damage handlers
        // increment.
        foreach (Constants.Flurry.DeathStatisticsCause cause in Enum.GetValues(typeof(Constants.Flurry.DeathStatisticsCause)).Cast<Constants.Flurry.DeathStatisticsCause>()) DamageSource[cause] = 0;
    }

    /// <summary>
    /// Gives control back to the player when the tutorial ends and detaches all tutorial handlers.
    /// </summary>
    private void TutorialOnStop()
    {
        PlayerController.Swipe += PlayerControllerOnSwipe;
        PlayerController.Shot += PlayerControllerOnShot;
        PlayerController.Shift += PlayerControllerOnShift;
        GameUI.Tutorial.Start -= TutorialOnStart;
        GameUI.Tutorial.Stop -= TutorialOnStop;
        GameUI.Tutorial.Skip -= TutorialOnSkip;
    }

    /// <summary>
    /// Moves the player sideways by the input value, with zero for the second argument.
    /// </summary>
    private void PlayerControllerOnShift(float value)
    {
        _player.Shift(value, 0);
    }

    /// <summary>
    /// While the tutorial runs it handles input itself, so the game's swipe, shot and shift
    /// handlers are detached; Skip is removed and re-added to keep a single subscription.
    /// </summary>
    private void TutorialOnStart()
    {
        PlayerController.Shot -= PlayerControllerOnShot;
        PlayerController.Swipe -= PlayerControllerOnSwipe;
        PlayerController.Shift -= PlayerControllerOnShift;
        GameUI.Tutorial.Skip -= TutorialOnSkip;
        GameUI.Tutorial.Skip += TutorialOnSkip;
    }

    /// <summary>
    /// Hides the HUD and blocks input during the movie; the movie's end handler wired in Start then
    /// calls InitRun.
    /// </summary>
    private void IntroMovie()
    {
        GameUI.HUD.Hide(0);
        PlayerController.Instance.Enabled = false;
        GameUI.IntroMovie.Play();
    }

    /// <summary>
    /// Remembers whether the game was already paused, then pauses and asks for confirmation; here
    /// the buttons are No first, Yes second.
    /// </summary>
    private void TutorialOnSkip(Tutorial tutorial)
    {
        _pressedSkipOnPause = Mathf.Approximately(Time.timeScale, PauseTimeScale);
        Time.timeScale = PauseTimeScale;
        GameUI.MessageBox.Show2Button(
                "Are you sure you want to skip Game Tutorial?\n(you can always enable it back in the Options screen)",
                "No", "Yes");
        GameUI.MessageBox.Clicked += TutorialSkipConfirmationMessageBoxOnClicked;
    }

    /// <summary>
    /// Yes turns the tutorial option off and restarts the run without it; No restores time only if
    /// the prompt did not open during a pause.
    /// </summary>
    private void TutorialSkipConfirmationMessageBoxOnClicked(string s)
    {
        GameUI.MessageBox.Clicked -= TutorialSkipConfirmationMessageBoxOnClicked;
        GameUI.MessageBox.Hide(0.5f);

        if (s == "Yes")
        {
            Time.timeScale = TimeScale;
            GameUI.Tutorial.Hide();
            OptionsStorage.Tutorial = false;
            Replay();
        }
        else if (!_pressedSkipOnPause)
        {
            Time.timeScale = TimeScale;
        }
    }

    /// <summary>
    /// Opening scene: the player runs with a torch during an earthquake with input off; 5.7 seconds
    /// later the torch is thrown and normal play starts.
    /// </summary>
    private void BeginScene()
    {
        Audio.PlaySoundAudioClip(AudioContainer.Instance.CaveCollapse);
        PlayerController.Instance.Enabled = false;
        CameraEffects.StartFilmEffect(0);
        GameUI.HUD.Hide(0);

        var torch = (GameObject) Instantiate(Common.Torch);
        _player.RunWithItem(torch);

        CameraEffects.Earthquake();

        GameUI.HideBackground(2f);

        
        this.DelayedStart(() =>
                              {
                                  _player.ThrowItem(torch);
                                  // The thrown torch is destroyed three seconds later.
                                  Destroy(torch.gameObject, 3);
                                  GameUI.HUD.Show(0.5f);
                                  CameraEffects.StopFilmEffect(1);
                                  if (AdsManager.Instance != null) AdsManager.Instance.Show();
                                  // Every owned weapon is added to the HUD before the strongest
                                  // one is selected.
                                  foreach (var weapon in _player.Weapons) GameUI.HUD.SetWeapon(weapon);
                                  SelectWeapon(_player.Weapons.GetMostPowerful());
                                  _player.Run();
                                  // In tutorial runs input stays off here and the tutorial's own
                                  // handlers take over.
                                  if (!OptionsStorage.Tutorial)
                                  {
                                      PlayerController.Instance.Enabled = true;                                      
                                  }
                              }, 5.7f);
                                                              
    }

    /// <summary>
    /// Closes the pause dialog and brings back the HUD and music over the delay; time resumes at
    /// once for a zero delay, otherwise through DelayedStartPause after it.
    /// </summary>
    private void PauseOff(float delay = 0)
    {
        GameUI.PauseDialog.Hide();
        GameUI.HideBackground(delay);
        GameUI.HUD.Show(delay);
        Audio.PlayMusic();

        if (Mathf.Approximately(delay, 0f))
        {
            ResumeGame();
        }
        else
        {
            this.DelayedStartPause(ResumeGame, delay);
        }
    }

    private void ResumeGame()
    {
        Audio.PlaySounds();
        Time.timeScale = TimeScale;
        // Input comes back 0.3 seconds later and only if the HUD is visible by then, so resuming
        // behind a hidden HUD keeps input off.
        this.DelayedStart(() => PlayerController.Instance.Enabled = GameUI.HUD.IsVisible, 0.3f);
    }

    /// <summary>
    /// Pauses behind the pause dialog, silences audio and saves statistics so progress so far is
    /// kept even if the app is closed while paused.
    /// </summary>
    private void PauseOn()
    {
        GameUI.ShowBackground(0.5f);
        GameUI.HUD.Hide(0.5f);
        GameUI.PauseDialog.Show(0.5f);
        Time.timeScale = PauseTimeScale;
        PlayerController.Instance.Enabled = false;
        Audio.StopSounds();
        Audio.StopMusic();
        WriteStatistics();
    }

    /// <summary>
    /// Max values are assigned directly, while totals add only what changed since the last write:
    /// pausing at 800 and dying at 1200 adds 800 and then 400 to TotalDistance.
    /// </summary>
    private void WriteStatistics()
    {
        OptionsStorage.MaxDistance = Player.Instance.Distance;
        OptionsStorage.TotalDistance += Player.Instance.Distance - _writtenDistance;
        OptionsStorage.MaxEnemiesKilled = _killsCount;
        OptionsStorage.TotalKills += _killsCount - _writtenKills;
        OptionsStorage.RubiesCollected = _rubiesCollected;
        OptionsStorage.TotalRubiesCollected += _rubiesCollected - _writtenRubies;
        OptionsStorage.MaxEnemiesKilledMachete = _killsCountWithMachete;
        _writtenDistance = Player.Instance.Distance;
        _writtenKills = _killsCount;
        _writtenRubies = _rubiesCollected;
    }

    /// <summary>
    /// Logs the distance reached with the main-menu cause and then loads the main menu scene.
    /// </summary>
    public static void LoadMainMenu()
    {
        var flurryData = new Dictionary<string, string>(2)
                             {
                                 {"Distance", Distance.ToString()},
                                 {
                                     "Cause",
                                     Constants.Flurry.DistanceRunParam.MainMenu.
                                         ToString()
                                     
                                     }
                             };

        Flurry.LogEventWithParameters(Constants.Flurry.DistanceRun, flurryData);

        Application.LoadLevel(Constants.Scenes.MainMenu);
    }

    /// <summary>
    /// Resume closes the pause after a half-second fade; Replay and MainMenu first ask for
    /// confirmation through the message box.
    /// </summary>
    private void HUDOnPauseClosed(HUD.Command command)
    {
        switch (command)
        {
            case HUD.Command.Resume:
                PauseOff(0.5f);
                break;
            case HUD.Command.Replay:
                GameUI.MessageBox.Show2Button("Your progress will be lost. Are you sure you want to exit current Game?",
                                              "Yes", "No");
                GameUI.MessageBox.Clicked += ReplayConfirmation;
                break;
            case HUD.Command.MainMenu:
                GameUI.MessageBox.Show2Button("Your progress will be lost. Are you sure you want to exit current Game?",
                                              "Yes", "No");
                GameUI.MessageBox.Clicked += MainMenuExitConfirmation;
                break;
        }
    }

    /// <summary>
    /// On Yes the pause is lifted at once and the run restarted; on No only the message box is
    /// hidden.
    /// </summary>
    private void ReplayConfirmation(string s)
    {
        GameUI.MessageBox.Hide(0.5f);
        GameUI.MessageBox.Clicked -= ReplayConfirmation;

        if (s == "Yes")
        {
            PauseOff(0f);
            Replay();
        }
    }

    /// <summary>
    /// Time is restored through ResumeGame before the scene load, because Time.timeScale is not
    /// reset when a new scene is loaded.
    /// </summary>
    private void MainMenuExitConfirmation(string s)
    {
        GameUI.MessageBox.Clicked -= MainMenuExitConfirmation;
        if (s == "Yes")
        {
            GameUI.PauseDialog.Hide(0);
            GameUI.MessageBox.Hide(0);
            Audio.StopMusic(0);
            Audio.StopSounds();
            ResumeGame();
            Dispose();
            LoadMainMenu();
        }
        else
        {
            GameUI.MessageBox.Hide(0.5f);
        }
    }

    /// <summary>
    /// Counts the kill and, for pedestrians killed more than seven units away, may drop a bonus
    /// pickup where they fell.
    /// </summary>
    private void EnemyOnDied(Enemy enemy)
    {
        _killsCount++;
        if (_player.Weapon is Machete) _killsCountWithMachete++;
        
        if (enemy is Pedestrian && Vector3.Distance(_player.transform.position, enemy.transform.position) > 7f)
        {
            // Post-decrement: a counter of 2 drops nothing on the first two qualifying kills (2 to
            // 1, then 1 to 0) and drops on the third, which resets it.
            if (_bonusFrequencyCounter-- <= 0)
            {
                _bonusFrequencyCounter = NGUITools.RandomRange(OptionsStorage.BonusFreq[0], OptionsStorage.BonusFreq[1]);

                PickUp pickUp = null;

                // Aid kits (value 0) can only drop at 30 health or less; otherwise the lowest roll
                // is a ruby.
                var minValue = _player.Health <= 30 ? 0 : 1;
                int maxValue;
                // The upper limit is set by the best weapon owned, so only ammo for weapons the
                // player has can drop: handgun 2, shotgun 3, grenade launcher 4.
                if (_player.Weapons.OfType<GrenadeLauncherRGP40>().Any())
                {
                    maxValue = 4;
                }
                else if (_player.Weapons.OfType<Shotgun>().Any())
                {
                    maxValue = 3;
                }
                else if (_player.Weapons.OfType<Handgun>().Any())
                {
                    maxValue = 2;
                }
                else
                {
                    maxValue = 1;
                }
                
                switch (NGUITools.RandomRange(minValue, maxValue))
                {
                    case 0:
                        pickUp = PickUp.BuildPickUp<AidKit>(Common.Loot.FirstAid);
                        break;
                    case 1:
                        pickUp = PickUp.BuildPickUp<Ruby>(Common.Loot.Ruby);
                        break;
                    case 2:
                        pickUp = PickUp.BuildPickUp<HandgunBullets>(Common.Loot.HandgunBullet);
                        break;
                    case 3:
                        pickUp = PickUp.BuildPickUp<ShotgunBullets>(Common.Loot.ShotgunBullet);
                        break;
                    case 4:
                        pickUp = PickUp.BuildPickUp<GrenadeLauncherBullets>(Common.Loot.GrenadeLauncherBullets);
                        break;
                }

                if (pickUp != null)
                {
                    // The pickup is placed one unit above the enemy in the coordinates of the
                    // enemy's block, then tweened two units up and back down.
                    var localPos = enemy.Block.transform.InverseTransformPoint(enemy.transform.position);
                    pickUp.SetBlock(enemy.Block, localPos + Vector3.up);
                    HOTween.To(pickUp.transform, 0.5f, new TweenParms()
                                                           .Prop("localPosition",
                                                                 pickUp.transform.localPosition + Vector3.up * 2)
                                                           .Loops(2, LoopType.Yoyo));
                }
            }
        }
    }

    /// <summary>
    /// Replay restarts in place; MainMenu hides the dialogs, restores time and tears down the run
    /// before loading the menu.
    /// </summary>
    private void GameOverOnClosed(HUD.Command cmd)
    {
        switch (cmd)
        {
            case HUD.Command.Replay:
                GameUI.GameOverDialog.Hide(0.5f);
                Replay();
                break;
            case HUD.Command.MainMenu:
                GameUI.GameOverDialog.Hide(0);
                GameUI.MessageBox.Hide(0);
                Audio.StopMusic(0);
                Audio.StopSounds();
                ResumeGame();
                Dispose();
                LoadMainMenu();
                break;
        }
    }

    /// <summary>
    /// Raises Replaying for any attached handlers; with none attached it does nothing.
    /// </summary>
    private void DoReplaying()
    {
        if (Replaying != null)
        {
            Replaying();
        }
    }
}
