// The windows both scenes hold (message box, store with its in-app store, options), built from the game's classes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Windows
{
    /// <summary>
    /// The 2 by 2 by 1 box collider on the box's own object matches the 2-unit height of the UI
    /// camera's view, which Ui.Root sets with orthographic size 1.
    /// </summary>
    public static MessageBox MessageBox(Transform parent)
    {
        var box = Build.Child(parent, "MessageBox").AddComponent<MessageBox>();
        Build.Box(box.gameObject, Vector3.zero, new Vector3(2f, 2f, 1f), true);
        box.Background = Ui.Sprite(box.transform, "Background", "Black");
        box.Frame = Ui.Sprite(box.transform, "Frame", "Button");
        box.MessageLabel = Ui.Label(box.transform, "Message", string.Empty);
        // All three buttons are always built, and each one starts hidden.
        box.Btn1 = MessageButton(box.transform, "Btn1");
        box.Btn2 = MessageButton(box.transform, "Btn2");
        box.Btn3 = MessageButton(box.transform, "Btn3");
        return box;
    }

    private static UIImageButton MessageButton(Transform parent, string name)
    {
        var button = Ui.ImageButton(parent, name, string.Empty);
        // Each message button has its own UIPanelAlpha at 0, separate from any window alpha.
        button.gameObject.AddComponent<UIPanelAlpha>().alpha = 0;
        return button;
    }

    /// <summary>
    /// The four item buttons and the MoreRubies slot sit inside the draggable Purchases panel,
    /// while "+", the scroll arrows and Back sit on the window itself.
    /// </summary>
    public static StoreWindow Store(Transform parent, MessageBox messageBox)
    {
        var store = Ui.Window<StoreWindow>(parent, "Store", 0);
        var t = store.transform;
        Ui.Label(t, "Title", "Store");
        store.TotalRubiesCount = Ui.Counter(t, "Rubies");
        store.TotalHealthCount = Ui.Counter(t, "Health");
        store.TotalHandgunAmmoCount = Ui.Counter(t, "HandgunAmmo");
        store.TotalShotgunAmmoCount = Ui.Counter(t, "ShotgunAmmo");
        store.TotalGrenadesCount = Ui.Counter(t, "Grenades");
        store.PurchasesPanel = Build.Child(t, "Purchases");
        store.PurchasesPanel.AddComponent<UIDraggablePanel>();
        var items = store.PurchasesPanel.transform;
        store.HealthBtn = Ui.ImageButton(items, "HealthBtn", "Health pack: 100 rubies");
        store.HandgunAmmoBtn = Ui.ImageButton(items, "HandgunAmmoBtn", "Handgun ammo: 50 rubies");
        store.ShotgunAmmoBtn = Ui.ImageButton(items, "ShotgunAmmoBtn", "Shotgun ammo: 100 rubies");
        store.GrenadesBtn = Ui.ImageButton(items, "GrenadesBtn", "Grenades: 200 rubies");
        // MoreRubies is a plain child transform with its button inside it, and it is kept as its
        // own field.
        store.MoreRubiesPurchase = Build.Child(items, "MoreRubies").transform;
        store.MoreRubiesBtn = Ui.ImageButton(store.MoreRubiesPurchase, "MoreRubiesBtn", "More rubies");
        store.InAppStoreBtn = Ui.ImageButton(t, "RubiesPlus", "+");
        store.ScrollLeft = Ui.ImageButton(t, "ScrollLeft", "<");
        store.ScrollRight = Ui.ImageButton(t, "ScrollRight", ">");
        store.BackBtn = Ui.ImageButton(t, "Back", "Back");
        store.MessageBox = messageBox;
        // The in-app store is created under the same parent as the store, not inside it, so it is
        // a sibling window with its own alpha 0, and it shares the same message box.
        store.InAppStore = InAppStore(parent, messageBox);
        return store;
    }

    private static InAppStoreWindow InAppStore(Transform parent, MessageBox messageBox)
    {
        var store = Ui.Window<InAppStoreWindow>(parent, "InAppStore", 0);
        var t = store.transform;
        Ui.Label(t, "Title", "Get more Rubies");
        store.TotalRubiesCount = Ui.Counter(t, "Rubies");
        store.PurchasesPanel = Build.Child(t, "Purchases");
        // Unlike Store, the draggable panel is kept in a field, and the rows go under a "Table"
        // child that carries a UITable.
        store.PurchasesDraggablePanel = store.PurchasesPanel.AddComponent<UIDraggablePanel>();
        var items = Build.Child(store.PurchasesPanel.transform, "Table");
        store.PurchasesTable = items.AddComponent<UITable>();
        // For example, "2000 Rubies" makes a row object and title label of that name plus a
        // "Buy2000Rubies" button captioned "Buy", handed back through the out parameter.
        store.Buy2000RubiesGO = Purchase(items.transform, "2000 Rubies", "Buy2000Rubies", out store.Buy2000Rubies);
        store.Buy10000RubiesGO = Purchase(items.transform, "10000 Rubies", "Buy10000Rubies", out store.Buy10000Rubies);
        store.Buy50000RubiesGO = Purchase(items.transform, "50000 Rubies", "Buy50000Rubies", out store.Buy50000Rubies);
        store.RemoveAdsPurchaseGO = Purchase(items.transform, "Remove ads", "BuyRemoveAds", out store.BuyRemoveAds);
        store.RestorePurchasesGO = Purchase(items.transform, "Restore purchases", "RestorePurchases", out store.RestorePurchases);
        store.ScrollLeft = Ui.ImageButton(t, "ScrollLeft", "<");
        store.ScrollRight = Ui.ImageButton(t, "ScrollRight", ">");
        store.BackBtn = Ui.ImageButton(t, "Back", "Back");
        store.MessageBox = messageBox;
        return store;
    }

    private static GameObject Purchase(Transform parent, string title, string buttonName, out UIImageButton button)
    {
        var item = Build.Child(parent, title);
        Ui.Label(item.transform, "Title", title);
        // Only the exact title "Restore purchases" gets the caption "Restore"; every other row
        // reads "Buy".
        button = Ui.ImageButton(item.transform, buttonName, title == "Restore purchases" ? "Restore" : "Buy");
        return item;
    }

    public static OptionsMenu Options(Transform parent, MessageBox messageBox)
    {
        var options = Ui.Window<OptionsMenu>(parent, "Options", 0);
        var t = options.transform;
        Ui.Label(t, "Title", "Options");
        var selector = Build.Child(t, "Crosshair");
        Ui.Label(selector.transform, "Title", "Crosshair");
        // The sprite starts on the Crosshair entry, and Images lists every HUD.CrosshairType name,
        // which are the same names Ui.Atlas registers as sprites.
        Ui.Sprite(selector.transform, "Sprite", HUD.CrosshairType.Crosshair.ToString());
        // The arrows are plain button objects with no button component added.
        Ui.Button(selector.transform, "LeftArrow", "<");
        Ui.Button(selector.transform, "RightArrow", ">");
        options.CrosshairImageSelector = selector.AddComponent<ImageSelector>();
        options.CrosshairImageSelector.Images = System.Enum.GetNames(typeof(HUD.CrosshairType)).ToList();
        Ui.Label(t, "MusicTitle", "Music");
        options.MusicUISlider = Ui.Slider(t, "Music");
        Ui.Label(t, "SoundTitle", "Sound");
        options.SoundUISlider = Ui.Slider(t, "Sound");
        // The tutorial toggle is built by hand: a collider, a label, and On and Off sprites, with
        // RadioButton added last.
        var radio = Build.Child(t, "Tutorial");
        Build.Box(radio, Vector3.zero, Vector3.one, true);
        Ui.Label(radio.transform, "Label", "Tutorial");
        Ui.Sprite(radio.transform, "OnSprite", "RadioButtonOn");
        Ui.Sprite(radio.transform, "OffSprite", "RadioButtonOff");
        options.TurorialRadioButton = radio.AddComponent<RadioButton>();
        options.BackButton = Ui.Button<BackButton>(t, "Back", "Back");
        options.ResetButton = Ui.ImageButton(t, "Reset", "Reset");
        // The reset confirmation reuses the shared message box instead of a dialog of its own.
        options.ResetConfirmDialog = messageBox;
        return options;
    }

    // The Audio object (music source and the sound clips, silent, each with a length) and the ad banner.
    public static void Services()
    {
        // One object holds the music AudioSource, the AudioContainer of clips and the Audio
        // component.
        var audio = Build.Child(null, "Audio");
        audio.AddComponent<AudioSource>();
        var clips = audio.AddComponent<AudioContainer>();
        audio.AddComponent<Audio>();
        // The second argument to Art.Sound is the clip's length; the clips are silent.
        clips.ButtonClick = Art.Sound("ButtonClick", 0.2f);
        clips.Reload = Art.Sound("Reload", 1f);
        clips.GameMusic = Art.Sound("GameMusic", 120f);
        clips.IntroMovieMusic = Art.Sound("IntroMovieMusic", 60f);
        clips.MainMenuMusic = Art.Sound("MainMenuMusic", 90f);
        // Clip lists are numbered from 1; for example, Sounds("Pain", 3) gives Pain1, Pain2 and
        // Pain3, each 0.5 long. Steps uses the base name "Step".
        clips.AmmoPickup = Sounds("AmmoPickup", 2);
        clips.FirstAidPickup = Art.Sound("FirstAidPickup", 0.5f);
        clips.HandgunPickup = Art.Sound("HandgunPickup", 0.5f);
        clips.RubyPickup = Art.Sound("RubyPickup", 0.3f);
        clips.ShotgunPickup = Art.Sound("ShotgunPickup", 0.5f);
        clips.GrenadeLauncherPickup = Art.Sound("GrenadeLauncherPickup", 0.5f);
        clips.Cash = Art.Sound("Cash", 0.5f);
        clips.CaveCollapse = Art.Sound("CaveCollapse", 5f);
        clips.Crouch = Art.Sound("Crouch", 0.3f);
        clips.Die = Sounds("Die", 2);
        clips.FallDown = Art.Sound("FallDown", 1f);
        clips.Fall = Art.Sound("Fall", 1f);
        clips.Hit = Art.Sound("Hit", 0.4f);
        clips.HitTreshold = Art.Sound("HitTreshold", 0.4f);
        clips.JumpBegin = Art.Sound("JumpBegin", 0.3f);
        clips.JumpEnd = Art.Sound("JumpEnd", 0.3f);
        clips.Pain = Sounds("Pain", 3);
        clips.Steps = Sounds("Step", 2);
        // The ad banner exists only if ShowAds is set at the moment Services runs.
        if (OptionsStorage.ShowAds)
        {
            Build.Child(null, "Ads").AddComponent<AdsManager>();
        }
    }

    private static List<AudioClip> Sounds(string name, int count)
    {
        var list = new List<AudioClip>();
        // If count is zero or less, the loop never runs and an empty list is returned.
        for (var i = 1; i <= count; i++)
        {
            list.Add(Art.Sound(name + i, 0.5f));
        }
        return list;
    }
}
