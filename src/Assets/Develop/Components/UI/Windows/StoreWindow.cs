/*
 * Sells health and ammo for rubies, working against the live Player during a run and against the
 * values saved in OptionsStorage when no Player exists. Buy buttons all go to BuyBtnClick, which
 * checks that the purchase applies, calls Pay to take the rubies, applies the goods and then logs
 * a Flurry event. While the window is visible, a coroutine rereads the balances and pulses each
 * counter whose text changed. Dialogs go through MessageBox with one-shot click handlers that
 * detach themselves. Closing is only reported through Closed, and the in-app store window takes
 * this window's place until its own Closed fires.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class StoreWindow : PanelWindow
{
    public UILabel TotalRubiesCount, TotalHealthCount, TotalHandgunAmmoCount, TotalShotgunAmmoCount, TotalGrenadesCount;
    public UIImageButton HealthBtn, HandgunAmmoBtn, ShotgunAmmoBtn, GrenadesBtn, MoreRubiesBtn;
    public Transform MoreRubiesPurchase;
    public UIImageButton BackBtn;
    public UIImageButton InAppStoreBtn;
    public MessageBox MessageBox;

    public UIImageButton ScrollLeft, ScrollRight;
    public GameObject PurchasesPanel;

    public InAppStoreWindow InAppStore;

    /// <summary>
    /// Counters are reset to this scale before each pulse, and the pulse peaks at 1.3 times it.
    /// </summary>
    private readonly Vector3 _counterDefaultScale = 36.15708f*Vector3.one;

    /// <summary>
    /// Raised by the back button; this window does not hide itself, so the listener decides what
    /// happens next.
    /// </summary>
    public event System.Action<StoreWindow> Closed;

    private void Awake()
    {
        UIEventListener.Get(HealthBtn.gameObject).onClick += BuyBtnClick;
        UIEventListener.Get(HandgunAmmoBtn.gameObject).onClick += BuyBtnClick;
        UIEventListener.Get(ShotgunAmmoBtn.gameObject).onClick += BuyBtnClick;
        UIEventListener.Get(GrenadesBtn.gameObject).onClick += BuyBtnClick;

        UIEventListener.Get(BackBtn.gameObject).onClick += delegate
        {
            DoClosed();
        };

        // Both in-app entry points are removed on wake, so the rubies purchase controls never show
        // in this window.
        Destroy(InAppStoreBtn.gameObject);
        Destroy(MoreRubiesPurchase.gameObject);

        UIEventListener.Get(ScrollLeft.gameObject).onClick += delegate
        {
            // Each arrow click scrolls the purchases list one fixed step; the negative value
            // scrolls left.
            PurchasesPanel.GetComponent<UIDraggablePanel>().Scroll(-0.3f);
        };

        UIEventListener.Get(ScrollRight.gameObject).onClick += delegate
        {
            PurchasesPanel.GetComponent<UIDraggablePanel>().Scroll(0.3f);
        };

        // The in-app store is activated and then hidden with zero duration, so it starts hidden
        // without a visible transition.
        NGUITools.SetActive(InAppStore.gameObject, true);
        InAppStore.Hide(0);
    }

    private void Start()
    {
    }

    /// <summary>
    /// One handler serves all four buy buttons and picks the branch by comparing the sender with
    /// each button's GameObject. Each branch returns before the analytics call when the purchase is
    /// refused, so only completed purchases are logged.
    /// </summary>
    private void BuyBtnClick(GameObject go)
    {
        if (go == HealthBtn.gameObject)
        {
            // With no Player, as in the menus, this is treated like full health, so health can
            // only be bought during a run.
            if (Player.Instance == null || Player.Instance.Health == Player.Instance.MaxHealth)
            {
                ShowMessage("Your health is 100% full. You can't buy more health");
                return;
            }

            // Pay shows its own not-enough-rubies dialog on failure, so returning is enough here.
            if (!Pay(100, "Health Pack"))
            {
                return;
            }

            // 100 rubies buy 10 health.
            Player.Instance.HealthIncrease(10);

            var healthParams = new System.Collections.Generic.Dictionary<string, string>(1);
            healthParams.Add("Param", Constants.Flurry.StoreBuyParam.HealthPack.ToString());
            Flurry.LogEventWithParameters(Constants.Flurry.StoreBuy, healthParams);
        }

        if (go == HandgunAmmoBtn.gameObject)
        {
            if (Player.Instance != null) // Player != null in game
            {
                // SingleOrDefault expects at most one Handgun in the list; it throws if there are
                // two.
                Handgun handgun = Player.Instance.Weapons.OfType<Handgun>().SingleOrDefault();

                if (handgun == null)
                {
                    ShowMessage("You do not have handgun yet. You can't buy Ammo for it now.");
                    return;
                }

                if (!Pay(50, "Handgun Ammo"))
                {
                    return;
                }

                handgun.AddRounds(10);
                // The saved count is the magazine plus the reserve. For example, 8 loaded and 12
                // in reserve after the +10 are saved as 20, the same total the refresh coroutine
                // shows.
                OptionsStorage.SetRounds(handgun.name, handgun.Magazine + handgun.Rounds);
            }
            else
            {
                // Outside a run, the type name is the storage key. It is the same "Handgun" string
                // the refresh coroutine reads.
                var handgunName = typeof(Handgun).Name;
                if (!OptionsStorage.GetPickedWeapon(handgunName))
                {
                    ShowMessage("You do not have handgun yet. You can't buy Ammo for it now.");
                    return;
                }

                if (!Pay(50, "Handgun Ammo"))
                {
                    return;
                }

                // Outside a run, the 10 rounds go straight onto the stored count.
                OptionsStorage.SetRounds(handgunName, OptionsStorage.GetRounds(handgunName, 0) + 10);
            }

            var handgunParams = new System.Collections.Generic.Dictionary<string, string>(1);
            handgunParams.Add("Param", Constants.Flurry.StoreBuyParam.Handgun.ToString());
            Flurry.LogEventWithParameters(Constants.Flurry.StoreBuy, handgunParams);
        }

        if (go == ShotgunAmmoBtn.gameObject)
        {
            if (Player.Instance != null) // Player != null in game
            {
                Shotgun shotgun = Player.Instance.Weapons.OfType<Shotgun>().SingleOrDefault();

                if (shotgun == null)
                {
                    ShowMessage("You do not have shotgun yet. You can't buy Ammo for it now.");
                    return;
                }

                // Shotgun ammo costs 100 rubies for 10 rounds, against 50 for the handgun.
                if (!Pay(100, "Shotgun Ammo"))
                {
                    return;
                }

                shotgun.AddRounds(10);
                OptionsStorage.SetRounds(shotgun.name, shotgun.Magazine + shotgun.Rounds);
            }
            else
            {
                var shotgunName = typeof(Shotgun).Name;
                if (!OptionsStorage.GetPickedWeapon(shotgunName))
                {
                    ShowMessage("You do not have shotgun yet. You can't buy Ammo for it now.");
                    return;
                }

                if (!Pay(100, "Shotgun Ammo"))
                {
                    return;
                }

                OptionsStorage.SetRounds(shotgunName, OptionsStorage.GetRounds(shotgunName, 0) + 10);
            }

            var shotgunParams = new System.Collections.Generic.Dictionary<string, string>(1);
            shotgunParams.Add("Param", Constants.Flurry.StoreBuyParam.Shotgun.ToString());
            Flurry.LogEventWithParameters(Constants.Flurry.StoreBuy, shotgunParams);
        }

        if (go == GrenadesBtn.gameObject)
        {
            if (Player.Instance != null) // Player != null in game
            {
                GrenadeLauncherRGP40 grenadeLauncher = Player.Instance.Weapons.OfType<GrenadeLauncherRGP40>().SingleOrDefault();

                if (grenadeLauncher == null)
                {
                    ShowMessage("You do not have grenade launcher yet. You can't buy Ammo for it now.");
                    return;
                }

                // Grenades are the dearest item: 200 rubies for 10 rounds.
                if (!Pay(200, "Grenades"))
                {
                    return;
                }

                grenadeLauncher.AddRounds(10);
                OptionsStorage.SetRounds(grenadeLauncher.name, grenadeLauncher.Magazine + grenadeLauncher.Rounds);
            }
            else
            {
                var grenadeLauncherName = typeof(GrenadeLauncherRGP40).Name;
                if (!OptionsStorage.GetPickedWeapon(grenadeLauncherName))
                {
                    ShowMessage("You do not have grenade launcher yet. You can't buy Ammo for it now.");
                    return;
                }

                if (!Pay(200, "Grenades"))
                {
                    return;
                }

                OptionsStorage.SetRounds(grenadeLauncherName, OptionsStorage.GetRounds(grenadeLauncherName, 0) + 10);
            }

            var granadeParams = new System.Collections.Generic.Dictionary<string, string>(1);
            granadeParams.Add("Param", Constants.Flurry.StoreBuyParam.Grenade.ToString());
            Flurry.LogEventWithParameters(Constants.Flurry.StoreBuy, granadeParams);
        }
    }

    /// <summary>
    /// Pay takes rubies from the Player during a run and from the saved balance otherwise. When
    /// there are too few, both branches fall through to the dialog. For example, with required 100
    /// and 60 held, the message is "You need 100 rubies to buy Health Pack but you only have 60
    /// rubies." and Pay returns false.
    /// </summary>
    private bool Pay(int required, string purchaseName)
    {
        if (Player.Instance != null)
        {
            if (Player.Instance.Ruby >= required)
            {
                Player.Instance.Ruby -= required;
                // The cash sound plays only when the payment succeeds.
                Audio.PlaySoundAudioClip(AudioContainer.Instance.Cash);
                return true;
            }
        }
        else
        {
            if (OptionsStorage.Ruby >= required)
            {
                OptionsStorage.Ruby -= required;
                Audio.PlaySoundAudioClip(AudioContainer.Instance.Cash);
                return true;
            }
        }

        var currentRubies = Player.Instance != null ? Player.Instance.Ruby : OptionsStorage.Ruby;
        ShowBuyRubiesDialog(string.Format("You need {0} rubies to buy {1} but you only have {2} rubies.", required, purchaseName, currentRubies));
        return false;
    }

    public override void Show(float time = 0.5F)
    {
        base.Show(time);

        var anims = transform.GetComponentsInChildren<Animation>(true);
        foreach (var animation in anims)
        {
            // The icon spin speed is divided by the time scale, so it keeps its real-time rate in
            // slowed time. For example, a timeScale of 0.5 gives a speed of 2. Hide puts it back
            // to 1.
            animation["StoreIconRotation"].speed = 1f / Time.timeScale;
        }

        // The coroutine stops on its own once IsVisible turns false, so each Show starts one fresh
        // loop.
        StartCoroutine(InterfaceRefreshCoroutine());
    }

    void OnEnable()
    {
        
    }

    public override void Hide(float time = 0.5F)
    {
        var anims = transform.GetComponentsInChildren<Animation>();
        foreach (var animation in anims)
        {
            animation["StoreIconRotation"].speed = 1f;
        }

        base.Hide(time);
    }


    IEnumerator InterfaceRefreshCoroutine()
    {
        while (IsVisible)
        {
            string rubies, health, handgunAmmos, shotgunAmmos, grenadeAmmos;
            
            // Outside a run, health is blank, and a weapon that was never picked shows "-" in
            // place of a count.
            if (Player.Instance == null)
            {
                rubies = OptionsStorage.Ruby.ToString();
                health = string.Empty;
                handgunAmmos = OptionsStorage.GetPickedWeapon("Handgun") ? OptionsStorage.GetRounds("Handgun", 0).ToString() : "-";
                shotgunAmmos = OptionsStorage.GetPickedWeapon("Shotgun") ? OptionsStorage.GetRounds("Shotgun", 0).ToString() : "-";
                grenadeAmmos = OptionsStorage.GetPickedWeapon("GrenadeLauncherRGP40") ? OptionsStorage.GetRounds("GrenadeLauncherRGP40", 0).ToString() : "-";
            }
            else
            {
                rubies = Player.Instance.Ruby.ToString();
                health = Player.Instance.Health.ToString();

                Weapon weapon = Player.Instance.Weapons.OfType<Handgun>().SingleOrDefault();
                // In a run the count is the loaded plus reserve rounds, which matches what the
                // purchase branches save.
                handgunAmmos = weapon != null ? (weapon.Rounds + weapon.Magazine).ToString() : "-";
                weapon = Player.Instance.Weapons.OfType<Shotgun>().SingleOrDefault();
                shotgunAmmos = weapon != null ? (weapon.Rounds + weapon.Magazine).ToString() : "-";
                weapon = Player.Instance.Weapons.OfType<GrenadeLauncherRGP40>().SingleOrDefault();
                grenadeAmmos = weapon != null ? (weapon.Rounds + weapon.Magazine).ToString() : "-";
            }

            // Comparing against the label text means a counter is only rewritten and pulsed when
            // its value actually changes.
            if (TotalRubiesCount.text != rubies)
            {
                TotalRubiesCount.text = rubies;

                // The pulse scales the label's parent, so the whole counter grows and not just the
                // text.
                AnimateCounter(TotalRubiesCount.transform.parent);
            }

            if (TotalHealthCount.text != health)
            {
                TotalHealthCount.text = health;

                AnimateCounter(TotalHealthCount.transform.parent);
            }

            if (TotalHandgunAmmoCount.text != handgunAmmos)
            {
                TotalHandgunAmmoCount.text = handgunAmmos;

                AnimateCounter(TotalHandgunAmmoCount.transform.parent);
            }

            if (TotalShotgunAmmoCount.text != shotgunAmmos)
            {
                TotalShotgunAmmoCount.text = shotgunAmmos;

                AnimateCounter(TotalShotgunAmmoCount.transform.parent);
            }

            if (TotalGrenadesCount.text != grenadeAmmos)
            {
                TotalGrenadesCount.text = grenadeAmmos;

                AnimateCounter(TotalGrenadesCount.transform.parent);
            }

            // After the wait, the loop checks IsVisible again before it reads new values.
            yield return new WaitForSeconds(0.5f * Time.deltaTime);
        }
    }

    private void AnimateCounter(Transform counter)
    {
        // Snapping back to the base scale first keeps a pulse that starts during another pulse
        // from growing past 1.3 times the base.
        counter.transform.localScale = _counterDefaultScale;
        // Two yoyo loops of 0.1 s grow the counter and then shrink it back. Time-scale-independent
        // updates keep it moving even when the game's time scale is 0.
        Holoville.HOTween.HOTween.To(counter.transform, 0.1f, new Holoville.HOTween.TweenParms().
            Prop("localScale", _counterDefaultScale * 1.3f).
            Loops(2, Holoville.HOTween.LoopType.Yoyo).
            UpdateType(Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate));
    }

    private void DoClosed()
    {
        // The click sound plays even when nothing listens to Closed.
        Audio.PlayButtonClick();
        if (Closed != null)
        {
            Closed(this);
        }
    }

    /// <summary>
    /// InAppStoreOpen swaps this window for the in-app store and waits for its Closed event. The
    /// analytics Source depends on which control opened it; a null button means the buy-rubies
    /// dialog.
    /// </summary>
    private void InAppStoreOpen(GameObject button)
    {
        Audio.PlayButtonClick();
        Hide();

        InAppStore.Show();
        InAppStore.Closed += InAppStoreOnClosed;

        var clickedButtonParams = new System.Collections.Generic.Dictionary<string, string>(1);
        if (button == MoreRubiesBtn) { clickedButtonParams.Add("Source", Constants.Flurry.InAppClickSourceParam.GetMoreRubies.ToString());}
        else if (button == InAppStoreBtn) { clickedButtonParams.Add("Source", Constants.Flurry.InAppClickSourceParam.RubiesPlus.ToString());}
        else if (button == null) { clickedButtonParams.Add("Source", Constants.Flurry.InAppClickSourceParam.Dialog.ToString()); }
        
        Flurry.LogEventWithParameters(Constants.Flurry.InAppClick, clickedButtonParams);
    }

    private void InAppStoreOnClosed(InAppStoreWindow storeWindow)
    {
        // Detaching first keeps later closes of the in-app store from reopening this window twice.
        InAppStore.Closed -= InAppStoreOnClosed;

        InAppStore.Hide();
        // Show restarts the refresh coroutine and the icon speed setup.
        Show();
    }

    private void ShowBuyRubiesDialog(string message)
    {
        MessageBox.Show1Button(message, "Ok");
        // The handler attached here detaches itself on the first click.
        MessageBox.Clicked += ShowBuyRubiesDialogClicked;
    }

    private void ShowBuyRubiesDialogClicked(string result)
    {
        MessageBox.Clicked -= ShowBuyRubiesDialogClicked;

        MessageBox.Hide();

        if (string.Equals(result, "Yes"))
        {
            InAppStoreOpen(null);
        }
    }

    /// <summary>
    /// ShowMessage shows a plain notice with an Ok button; its handler detaches and hides the box
    /// on any click.
    /// </summary>
    private void ShowMessage(string message)
    {
        MessageBox.Show1Button(message, "Ok");
        MessageBox.Clicked += MessageBoxOnClicked;
    }

    private void MessageBoxOnClicked(string s)
    {
        MessageBox.Clicked -= MessageBoxOnClicked;

        MessageBox.Hide();
    }
}
