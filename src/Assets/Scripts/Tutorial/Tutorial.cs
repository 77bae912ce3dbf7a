using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SwipeDirection = FingerGestures.SwipeDirection;
using Holoville.HOTween;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	public UISprite Finger;
	public UILabel Label;
	public UISprite Phone;
	public UISprite Arrow;
	public UIButtonOffset SkipButton;
    
    private Vector3 _defaultFingerPosition;

	private int _zombiesKilled;
	private int _handgunShooted;

	private Weapon _weaponToReload;

	private bool _haveShotgun;
	private bool _haveGrenadelauncher;

	public event Action Start;
	public event Action Stop;
	public event Action<Tutorial> Skip;

    private void Awake()
    {
        _defaultFingerPosition = Finger.transform.localPosition;

        UIEventListener.Get(SkipButton.gameObject).onClick += delegate { DoSkipTutorial(); };
    }

	private void CollectWeapon(PickUp pickUp)
	{
		if (pickUp is HandgunPickup)
		{
			// Reset so the reload prompt comes after two hits with this handgun.
			_handgunShooted = 0;
			// The switch at .3s must happen before the info table opens at .5s, because
			// HideWeaponInfo picks the shooting prompt from the weapon held then.
			this.DelayedStart(() => SwitchToWeapon<Handgun>(), .3f);
			this.DelayedStart(() => ShowWeaponInfo(), .5f);
		}

		if (pickUp is ShotgunPickup)
		{
			this.DelayedStart(() => SwitchToWeapon<Shotgun>(), .3f);
			this.DelayedStart(() => ShowWeaponInfo(), .5f);
		}

		if (pickUp is GrenadeLauncherRGP40Pickup)
		{
			this.DelayedStart(() => SwitchToWeapon<GrenadeLauncherRGP40>(), .3f);
			this.DelayedStart(() => ShowWeaponInfo(), .5f);
		}
	}

	private void ShowWeaponInfo()
	{
		Time.timeScale = Game.PauseTimeScale;

		NGUITools.SetActive(GameUI.WeaponInfoTable.gameObject, true);
		GameUI.WeaponInfoTable.Closed += HideWeaponInfo;
		GameUI.WeaponInfoTable.Init();
	}

	private void HideWeaponInfo(WeaponInfoTable sender)
	{
		Time.timeScale = Game.TimeScale;
		NGUITools.SetActive(sender.gameObject, false);
		// Unsubscribed here so the next ShowWeaponInfo does not stack a second handler on Closed.
		sender.Closed -= HideWeaponInfo;

		if (Player.Instance.Weapon is Handgun)
		{
			// Two timed handgun prompts; each hit raises _handgunShooted, and the second hit leads
			// to the reload lesson.
			this.DelayedStart(() => ShootWithHandgun("Tap on the monster to shoot"), 1f);
			this.DelayedStart(() => ShootWithHandgun("\nGood shot! Try again..."), 2f);
		}
		else if (Player.Instance.Weapon is Shotgun)
		{
			this.DelayedStart(() => ShootWithShotgun("Tap on the monsters to shoot"), 1f);
		}
		else if (Player.Instance.Weapon is GrenadeLauncherRGP40)
		{
			this.DelayedStart(() => ShootWithGrenadeLauncher("Tap on the group of monsters to kill them all!"), 1f);
		}
	}

	public bool IsShow { get; private set; }

	private static void SwitchToWeapon<T>() where T : Weapon
	{
		if (!(Player.Instance.Weapon is T))
		{
			// Single() throws if the player holds none, or more than one, weapon of type T.
			Player.Instance.SetWeapon(Player.Instance.Weapons.OfType<T>().Single());
			GameUI.HUD.SetWeapon(Player.Instance.Weapon);
		}
	}

	private void DoStart()
	{
		if (Start != null)
		{
			Start();
		}
	}

	private void DoStop()
	{
		if (Stop != null)
		{
			Stop();
		}
	}

	public void Show()
	{
		NGUITools.SetActiveSelf(gameObject, true);

		GameUI.HUD.IsPauseShow = false;
		GameUI.HUD.IsWeaponButtonsEnabled = false;

		// The tutorial always starts with the machete; Single() throws unless exactly one is held.
		Player.Instance.SetWeapon(Player.Instance.Weapons.OfType<Machete>().Single());
		GameUI.HUD.SetWeapon(Player.Instance.Weapon);

		PlayerController.Instance.Enabled = true;

		DoStart();

		StartCoroutine(Intro());
		IsShow = true;

		// These flags are read before any tutorial pickup is collected; RunCrossRoad uses them to
		// take back the shotgun and grenade launcher if the player did not own them before the
		// tutorial.
		_haveShotgun = Player.Instance.Weapons.Has<Shotgun>();
		_haveGrenadelauncher = Player.Instance.Weapons.Has<GrenadeLauncherRGP40>();

		PickUp.Collect += CollectWeapon;

		Flurry.LogEventWithParameters(Constants.Flurry.Tutorial,
			new Dictionary<string, string>(1)
			{
				{"Param", Constants.Flurry.TutorialParam.Started.ToString()}
			});

	}

	private IEnumerator Intro()
	{
		Label.gameObject.active = true;
		Label.text = "\nTUTORIAL\n\nFollow 1 minute instructions...";
		yield return new WaitForSeconds(3f);
		Label.text = string.Empty;

		// Block prompts are wired only after the 3-second intro, so blocks entered during the
		// intro show nothing.
		BlockBase.Enter += StartTutorialBlockEnter;
	}

	private void StartTutorialBlockEnter(BlockBase blockBase, Mobility mobility)
	{
		if (mobility is Player)
		{
			if (blockBase is Threshold)
			{
				ThresholdJump();
			}

			if (blockBase is Overhang)
			{
				OverhangCrouch();
			}

			// Only the two pit forks with these names trigger a prompt; other pit forks pass
			// silently.
			if (blockBase is PitFork && blockBase.name == "TutorialPitFork")
			{
				PitJump("Swipe to Jump\n(you will loose 10% of health\nif you fall into the pit)");
			}

			if (blockBase is PitFork && blockBase.name == "TutorialPitFork2")
			{
				PitJump("Swipe to Jump\n(you will loose 10% of health\nif you fall into the pit)");
			}

			if (blockBase is RiverFork)
			{
				PitJump("Swipe to Jump\n(you will loose 10% of health\nif you fall into the river)");
			}

			if (blockBase is CrossroadFork)
			{
				RunCrossRoad();
			}
		}
	}

	private void ThresholdJump()
	{
		Label.text = "Swipe to Jump";

		NGUITools.SetActive(Finger.gameObject, true);
        
		Finger.enabled = true;
        Finger.transform.localPosition = _defaultFingerPosition;
		// The tween runs on unscaled time so the finger keeps moving while Time.timeScale is held
		// at Game.PauseTimeScale until the swipe. The finger is reset first so every loop starts
		// at the same spot; it then travels 30% of the screen height, e.g. 324 units on a
		// 1080-high screen.
		HOTween.To(Finger.transform, 1f, new TweenParms()
            .Prop("localPosition", _defaultFingerPosition + new Vector3(0f, Screen.height * .3f, 0f))
			.Loops(-1)
			.UpdateType(UpdateType.TimeScaleIndependentUpdate));

		PlayerController.Swipe += ThresholdJumpFinish;

		Time.timeScale = Game.PauseTimeScale;
	}

	private void ThresholdJumpFinish(SwipeDirection swipeDirection)
	{
		// Only an upward swipe ends the prompt; other directions are ignored and the game stays
		// paused.
		if (swipeDirection == SwipeDirection.Up)
		{
			Player.Instance.Jump(1.5f);
			Time.timeScale = Game.TimeScale;
			PlayerController.Swipe -= ThresholdJumpFinish;
			HOTween.Kill(Finger.transform);
			NGUITools.SetActive(Finger.gameObject, false);
			Label.text = string.Empty;
			// The skip button appears only after the first jump lesson.
			NGUITools.SetActive(SkipButton.gameObject, true);
		}
	}

	private void OverhangCrouch()
	{
		Label.text = "Swipe to Slide";

		NGUITools.SetActive(Finger.gameObject, true);

		Finger.transform.localPosition = _defaultFingerPosition;
		HOTween.To(Finger.transform, 1f, new TweenParms()
            .Prop("localPosition", _defaultFingerPosition + new Vector3(0f, -Screen.height * .3f, 0f))
			.Loops(-1)
			.UpdateType(UpdateType.TimeScaleIndependentUpdate));

		PlayerController.Swipe += OverhangCrouchFinish;

		Time.timeScale = Game.PauseTimeScale;
	}

	private void OverhangCrouchFinish(SwipeDirection swipeDirection)
	{
		// Only a downward swipe ends the slide prompt.
		if (swipeDirection == SwipeDirection.Down)
		{
			Player.Instance.Crouch();

			Time.timeScale = Game.TimeScale;
			PlayerController.Swipe -= OverhangCrouchFinish;
			HOTween.Kill(Finger.transform);
			NGUITools.SetActive(Finger.gameObject, false);
			Label.text = string.Empty;
			StartCoroutine(CheckForZombies());
			// The coroutine runs until its first yield inside StartCoroutine, so it checks the
			// count before this reset takes effect.
			_zombiesKilled = 0;
		}
	}

	private IEnumerator CheckForZombies()
	{
		// Polls once per frame until a live TutorialZombie is within 3 units, then pauses for the
		// slash prompt and exits. SlashWithMacheteFinish restarts it until two kills are counted.
		while (_zombiesKilled < 2)
		{
			IEnumerable<TutorialZombie> zombies = NGUITools.FindActive<TutorialZombie>().ToList().Where(z => z.State != Enemy.States.Die && Vector3.Distance(Player.Instance.transform.position, z.transform.position) < 3f);

			if (zombies.Any())
			{
				SlashWithMachete();
				yield break;
			}

			yield return null;
		}
	}

	private void SlashWithMachete()
	{
		Label.text = "Tap on the monster\nto kill him with Machete";

		PlayerController.Shot += SlashWithMacheteFinish;
		print("PlayerController.Shot += SlashWithMacheteFinish;");

		Time.timeScale = Game.PauseTimeScale;
	}

    private void SlashWithMacheteFinish(Vector2 position)
    {
        Ray ray = Camera.main.ScreenPointToRay(position);

        // Only a tap whose ray hits an enemy target trigger within 50 units counts. Any other tap
        // leaves the handler subscribed and the game paused.
        RaycastHit[] hits = Physics.RaycastAll(ray, 50, Constants.SolidEnemyTargetLayerMask);

        foreach (RaycastHit hit in hits)
        {
            if (Enemy.IsTargetTrigger(hit.collider))
            {
                _zombiesKilled++;

                Time.timeScale = Game.TimeScale;

                Player.Instance.Attack(position);

                Label.text = string.Empty;
                PlayerController.Shot -= SlashWithMacheteFinish;
            	print("PlayerController.Shot -= SlashWithMacheteFinish;");

				// After the second kill no new watch is started, which ends the machete part.
				if (_zombiesKilled != 2)
	                StartCoroutine(CheckForZombies());

                break;
            }
        }
    }

	private void ShootWithHandgun(string message)
	{
		Label.text = message;

		print("PlayerController.Shot += ShootWithHandgunFinish;");
		PlayerController.Shot += ShootWithHandgunFinish;

        Time.timeScale = Game.PauseTimeScale;
	}

    private void ShootWithHandgunFinish(Vector2 position)
    {
        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit[] hits = Physics.RaycastAll(ray, 50, Constants.SolidEnemyTargetLayerMask);

        foreach (RaycastHit hit in hits)
        {
            if (Enemy.IsTargetTrigger(hit.collider))
            {
                Time.timeScale = Game.TimeScale;

                Player.Instance.Attack(position);
                GameUI.HUD.ShowCrosshair(Camera.main.ScreenToViewportPoint(position));

                Label.text = string.Empty;
                PlayerController.Shot -= ShootWithHandgunFinish;
				print("PlayerController.Shot -= ShootWithHandgunFinish;");
            	
				if (++_handgunShooted == 2)
				{
					this.DelayedStart(ReloadHandgunWeapon, .5f);
				}

				break;
            }
        }
    }

	private void ReloadHandgunWeapon()
	{
		Label.text = "Great!\nNow click on the Weapon button to reload it manually";

		Time.timeScale = Game.PauseTimeScale;

		GameUI.HUD.ReloadWeapon += CheckWeaponReload;
		GameUI.HUD.IsWeaponButtonsEnabled = true;
		_weaponToReload = Player.Instance.Weapon;

		Arrow.gameObject.active = true;
        Arrow.transform.position = new Vector3(Arrow.transform.position.x, GameUI.HUD.HandgunBtn.transform.position.y, Arrow.transform.position.z);
		// Yoyo loop on unscaled time so the arrow bounces beside the handgun button while the game
		// is paused.
		HOTween.To(Arrow.transform, .5f, new TweenParms()
			.Prop("localPosition", Arrow.transform.localPosition + new Vector3(Arrow.transform.localScale.x / 2, 0f, 0f))
			.Loops(-1, LoopType.Yoyo)
			.UpdateType(UpdateType.TimeScaleIndependentUpdate));
	}

	private void ReloadShotgunWeapon()
	{
		Label.text = "Use Weapon button\nto reload it manually";
		Time.timeScale = Game.PauseTimeScale;

		GameUI.HUD.ReloadWeapon += CheckWeaponReload;
		GameUI.HUD.IsWeaponButtonsEnabled = true;
		_weaponToReload = Player.Instance.Weapon;

        Arrow.gameObject.active = true;
        Arrow.transform.position = new Vector3(Arrow.transform.position.x, GameUI.HUD.ShotgunBtn.transform.position.y, Arrow.transform.position.z);
		HOTween.To(Arrow.transform, .5f, new TweenParms()
			.Prop("localPosition", Arrow.transform.localPosition + new Vector3((float)(Screen.width / 30), 0f, 0f))
			.Loops(-1, LoopType.Yoyo)
			.UpdateType(UpdateType.TimeScaleIndependentUpdate));
	}

    private void CheckWeaponReload(Weapon weapon)
    {
		
        // Only a reload of the weapon captured when the prompt opened completes it; a shotgun
        // reload then leads to the weapon-switch lesson.
        if (weapon==_weaponToReload)
        {
            GameUI.HUD.ReloadWeapon -= CheckWeaponReload;

			Label.text = string.Empty;
			Time.timeScale = Game.TimeScale;
            GameUI.HUD.IsWeaponButtonsEnabled = false;

			HOTween.Kill(Arrow.transform);
            Arrow.gameObject.active = false;

			if (_weaponToReload is Shotgun)
				this.DelayedStart(SwitchWeapon, 1f);
        }
    }

	private void ShootWithShotgun(string message)
	{
		Label.text = message;

		PlayerController.Shot += ShootWithShotgunFinish;

		Time.timeScale = Game.PauseTimeScale;
	}

    private void ShootWithShotgunFinish(Vector2 position)
    {
        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit[] hits = Physics.RaycastAll(ray, 50, Constants.SolidEnemyTargetLayerMask);

        foreach (RaycastHit hit in hits)
        {
            if (Enemy.IsTargetTrigger(hit.collider))
            {
                Time.timeScale = Game.TimeScale;

                PlayerController.Shot -= ShootWithShotgunFinish;
                // The reload prompt opens 2 seconds after the shotgun hit.
                this.DelayedStart(ReloadShotgunWeapon, 2f);

                Player.Instance.Attack(position);
                GameUI.HUD.ShowCrosshair(Camera.main.ScreenToViewportPoint(position));

                Label.text = string.Empty;

                break;
            }
        }
    }

	private void SwitchWeapon()
	{
		Label.text = "Choose another Weapon by clicking on the button";

		Time.timeScale = Game.PauseTimeScale;

		GameUI.HUD.IsWeaponButtonsEnabled = true;
		GameUI.HUD.SelectWeapon += SwitchWeaponFinish;

		Arrow.gameObject.active = true;
        Arrow.transform.position = new Vector3(Arrow.transform.position.x, GameUI.HUD.HandgunBtn.transform.position.y, Arrow.transform.position.z);
		HOTween.To(Arrow.transform, .5f, new TweenParms()
			.Prop("localPosition", Arrow.transform.localPosition + new Vector3((float)(Screen.width / 30), 0f, 0f))
			.Loops(-1, LoopType.Yoyo)
			.UpdateType(UpdateType.TimeScaleIndependentUpdate));
	}

	private void SwitchWeaponFinish(Weapon weapon)
	{
		// Only picking the handgun ends this lesson; other selections keep the arrow and the
		// pause.
		if (weapon is Handgun)
		{
			Label.text = string.Empty;

			Time.timeScale = Game.TimeScale;

			GameUI.HUD.IsWeaponButtonsEnabled = false;
			GameUI.HUD.SelectWeapon -= SwitchWeaponFinish;

			Arrow.gameObject.active = false;
			HOTween.Kill(Arrow.transform);
		}
	}

	private void ShootWithGrenadeLauncher(string message)
	{
		Label.text = message;

		PlayerController.Shot += ShootWithGrenadeLauncherFinish;

		Time.timeScale = Game.PauseTimeScale;
	}

	private void ShootWithGrenadeLauncherFinish(Vector2 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit[] hits = Physics.RaycastAll(ray, 50, Constants.SolidEnemyTargetLayerMask);

		foreach (RaycastHit hit in hits)
		{
			if (Enemy.IsTargetTrigger(hit.collider))
			{
				Time.timeScale = Game.TimeScale;

				PlayerController.Shot -= ShootWithGrenadeLauncherFinish;
				Player.Instance.Attack(position);
				GameUI.HUD.ShowCrosshair(Camera.main.ScreenToViewportPoint(position));

				Label.text = string.Empty;
				break;
			}
		}
	}

	private void PitJump(string message)
	{
		Label.text = message;

		NGUITools.SetActive(Finger.gameObject, true);

		Finger.enabled = true;
		Finger.transform.localPosition = _defaultFingerPosition;
		HOTween.To(Finger.transform, 1f, new TweenParms()
            .Prop("localPosition", _defaultFingerPosition + new Vector3(0f, Screen.height * .3f, 0f))
			.Loops(-1)
			.UpdateType(UpdateType.TimeScaleIndependentUpdate));

		PlayerController.Swipe += PitJumpFinish;

		Time.timeScale = Game.PauseTimeScale;
	}

	private void PitJumpFinish(SwipeDirection swipeDirection)
	{
		if (swipeDirection == SwipeDirection.Up)
		{
			Player.Instance.Jump(1.5f);
			Time.timeScale = Game.TimeScale;
			PlayerController.Swipe -= PitJumpFinish;
			HOTween.Kill(Finger.transform);
			NGUITools.SetActive(Finger.gameObject, false);
			Label.text = string.Empty;
		}
	}

	private void RunCrossRoad()
	{
		PlayerController.Instance.Enabled = true;

		PlayerController.Shift += PlayerControllerOnShift;

		Label.text = "\nTilt your device\nto choose your way and collect rubies";

		// The grenade launcher is removed before the shotgun check, so if neither was owned the
		// selection falls back from Shotgun to Handgun.
		if (!_haveGrenadelauncher)
		{
			GrenadeLauncherRGP40 weapon = Player.Instance.Weapons.Get<GrenadeLauncherRGP40>();
			Player.Instance.RemoveWeapon(weapon);
			GameUI.HUD.RemoveWeapon(weapon);
			SelectWeapon(Player.Instance.Weapons.Get<Shotgun>());
		}

		if (!_haveShotgun)
		{
			Shotgun weapon = Player.Instance.Weapons.Get<Shotgun>();
			Player.Instance.RemoveWeapon(weapon);
			GameUI.HUD.RemoveWeapon(weapon);
			SelectWeapon(Player.Instance.Weapons.Get<Handgun>());
		}

		OptionsStorage.SetPickedWeapon(CommonResources.Instance.PickUps.Handgun);
		// Stores the handgun's total ammo, magazine plus reserve, e.g. 12 + 24 = 36.
		OptionsStorage.SetRounds(CommonResources.Instance.PickUps.Handgun.name, Player.Instance.Weapons.Get<Handgun>().Magazine + Player.Instance.Weapons.Get<Handgun>().Rounds);

		Phone.gameObject.active = true;

		Quaternion startRotation = Quaternion.Euler(0, 0, -30f);
		Quaternion endRotation = Quaternion.Euler(0, 0, 30f);

		Phone.transform.localRotation = startRotation; 
		HOTween.To(Phone.transform, .5f, new TweenParms()
			.Prop("localRotation", endRotation)
			.Loops(-1, LoopType.Yoyo)
			.Ease(EaseType.EaseInOutQuad));

		// The phone hint and the closing message are both scheduled 4 seconds out; Hide follows 3
		// seconds after the message.
		this.DelayedStart(() => Phone.gameObject.active = false, 4f);


		this.DelayedStart(GoodLuck, 4f);
	}

	private void GoodLuck()
	{
		// Stops further block and pickup prompts once the final message is up; Hide removes these
		// handlers again, and removing a handler that is absent does nothing.
		BlockBase.Enter -= StartTutorialBlockEnter;
		PickUp.Collect -= CollectWeapon;

		Label.text = "You are ready to escape...\nGood Luck!";

		this.DelayedStart(Hide, 3f);

		// Clearing this flag marks the tutorial as done in stored options.
		OptionsStorage.Tutorial = false;
	}

	private void SelectWeapon(Weapon weapon)
	{
		// A weapon with ammo left, or any cold arm, is selected directly; otherwise the most
		// powerful weapon is used instead.
		if (weapon.Rounds + weapon.Magazine > 0 || weapon is Coldarms)
		{
			GameUI.HUD.SetWeapon(weapon);
			Player.Instance.SetWeapon(weapon);
		}
		else
		{
			Weapon mostPowerfulWeapon = Player.Instance.Weapons.GetMostPowerful();
			if (mostPowerfulWeapon != weapon)
			{
				Player.Instance.SetWeapon(mostPowerfulWeapon);
				GameUI.HUD.SetWeapon(mostPowerfulWeapon);
			}
		}
	}

	public void Hide()
	{
		BlockBase.Enter -= StartTutorialBlockEnter;

		// Shift was subscribed in RunCrossRoad; it is removed only here.
		PlayerController.Shift -= PlayerControllerOnShift;

		PickUp.Collect -= CollectWeapon;

		DoStop();

		GameUI.HUD.IsPauseShow = true;
		GameUI.HUD.IsWeaponButtonsEnabled = true;

		// Deactivating the object also stops coroutines started on it, such as CheckForZombies.
		NGUITools.SetActive(gameObject, false);
		IsShow = false;


		Flurry.LogEventWithParameters(Constants.Flurry.Tutorial,
			new Dictionary<string, string>(1)
			{
				{"Param", Constants.Flurry.TutorialParam.Completed.ToString()}
			});
	}

	private void PlayerControllerOnShift(float value)
	{
		Player.Instance.Shift(value, 0f);
	}

    private void DoSkipTutorial()
    {
        if (Skip != null)
        {
            Skip(this);
        }
    }
}
