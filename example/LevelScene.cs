// The Level scene (also loaded as TestLevel), built in code from the game's classes: the stand-in for its scene file.
using UnityEngine;

/// <summary>
/// Builds the Level scene: services first, then the world, then a GameUI under the UI root, whose
/// panels are created here and wired into its fields.
/// </summary>
public static class LevelScene
{
    /// <summary>
    /// Number of intro movie frames. The textures are named IntroFrame1 to IntroFrame4.
    /// </summary>
    private const int MovieFrames = 4;

    public static void Create()
    {
        // Services come before the world, which builds CommonResources, road, player, camera and
        // Game, and the world comes before the UI.
        Windows.Services();
        LevelWorld.BuildScene();
        var root = Ui.Root();
        var ui = Build.Child(root, "GameUI").AddComponent<GameUI>();
        var t = ui.transform;
        // The message box is built before Store and Options, which each receive it, and it starts
        // hidden.
        ui.MessageBoxPanel = Windows.MessageBox(t);
        ui.MessageBoxPanel.gameObject.SetActive(false);
        ui.HUDPanel = Hud(t);
        ui.PauseDialogPanel = Pause(t);
        ui.GameOverDialogPanel = GameOver(t);
        ui.IntroMoviePanel = Movie(t);
        ui.StoreWindowPanel = Windows.Store(t, ui.MessageBoxPanel);
        ui.OptionsPanel = Windows.Options(t, ui.MessageBoxPanel);
        ui.TutorialPanel = Tutorial(t);
        ui.WeaponInfoTablePanel = WeaponInfo(t);
        ui.CameraEffectsUIPanel = CameraEffects(t);
        // A full black "Black" sprite serves as the background.
        ui.Background = Build.Child(t, "Background").AddComponent<UIPanelAlpha>();
        Ui.Sprite(ui.Background.transform, "Sprite", "Black");
    }

    private static HUD Hud(Transform parent)
    {
        var hud = Ui.Window<HUD>(parent, "HUD", 0);
        var t = hud.transform;
        Build.Child(t, "AnchorBottomLeft");
        // The distance and rubies labels start with empty text.
        hud.DistanceLabel = Ui.Label(t, "Distance", string.Empty);
        hud.PlayerIcon = Ui.Sprite(t, "PlayerIcon", "Button");
        hud.HealthBar = Build.Child(t, "HealthBar").AddComponent<HealthBar>();
        // The health fill is a UIFilledSprite under HealthBar.
        hud.HealthBar.Healthbar = Ui.Sprite<UIFilledSprite>(hud.HealthBar.transform, "Fill", "Button");
        hud.PauseImageBtn = Ui.ImageButton(t, "Pause", "Pause");
        hud.RubiesLabel = Ui.Label(t, "Rubies", string.Empty);
        hud.RubiesIcon = Ui.Sprite(t, "RubiesIcon", "Ruby");
        // RubiesIcon gets a one-unit trigger box.
        Build.Box(hud.RubiesIcon.gameObject, Vector3.zero, Vector3.one, true);
        // All four weapon buttons start hidden.
        hud.MacheteBtn = WeaponButton(t, "MacheteBtn");
        hud.HandgunBtn = WeaponButton(t, "HandgunBtn");
        hud.ShotgunBtn = WeaponButton(t, "ShotgunBtn");
        hud.GrenadeLauncherBtn = WeaponButton(t, "GrenadeLauncherBtn");
        hud.Crosshair = Build.Child(t, "Crosshair");
        // The sprite name is the enum member's name, "Crosshair".
        Ui.Sprite(hud.Crosshair.transform, "Sprite", HUD.CrosshairType.Crosshair.ToString());
        var icons = Build.Child(t, "Icons");
        icons.SetActive(false);
        // All nine icon templates use the "Ruby" sprite, whatever pickup they stand for.
        hud.FirstAid = Icon(icons.transform, "FirstAidIcon");
        hud.GrenadeLauncherBullets = Icon(icons.transform, "GrenadeLauncherBulletsIcon");
        hud.GrenadeLauncherM79 = Icon(icons.transform, "GrenadeLauncherM79Icon");
        hud.GrenadeLauncherRGP40 = Icon(icons.transform, "GrenadeLauncherRGP40Icon");
        hud.Handgun = Icon(icons.transform, "HandgunIcon");
        hud.HandgunBullet = Icon(icons.transform, "HandgunBulletIcon");
        hud.Ruby = Icon(icons.transform, "RubyIcon");
        hud.Shotgun = Icon(icons.transform, "ShotgunIcon");
        hud.ShotgunBullet = Icon(icons.transform, "ShotgunBulletIcon");
        return hud;
    }

    // A weapon button: the HUD shows "magazine:rounds" on its label and colours its background.
    private static GameObject WeaponButton(Transform parent, string name)
    {
        var button = Ui.Button(parent, name, string.Empty);
        button.SetActive(false);
        return button;
    }

    // The icon of a collected pickup that flies to its HUD counter (a template under an inactive holder, pooled by the HUD).
    private static Cacheable Icon(Transform holder, string name)
    {
        var icon = Build.Add<Cacheable>(holder, name);
        Ui.Sprite(icon.transform, "Sprite", "Ruby");
        return icon;
    }

    private static PauseDialog Pause(Transform parent)
    {
        // A title and six image buttons, including the dev options button.
        var pause = Ui.Window<PauseDialog>(parent, "Pause", 0);
        var t = pause.transform;
        Ui.Label(t, "Title", "Pause");
        pause.Resume = Ui.ImageButton(t, "Resume", "Resume");
        pause.Replay = Ui.ImageButton(t, "Replay", "Replay");
        pause.MainMenu = Ui.ImageButton(t, "MainMenu", "Main menu");
        pause.Store = Ui.ImageButton(t, "Store", "Store");
        pause.Options = Ui.ImageButton(t, "Options", "Options");
        pause.DevOptionsBtn = Ui.ImageButton(t, "DevOptions", "Dev options");
        return pause;
    }

    private static GameOverDialog GameOver(Transform parent)
    {
        var gameOver = Ui.Window<GameOverDialog>(parent, "GameOver", 0);
        var t = gameOver.transform;
        Ui.Label(t, "Title", "Game over");
        // The distance, rubies and kills labels start blank.
        gameOver.DistanceLabel = Ui.Label(t, "Distance", string.Empty);
        gameOver.RubiesLabel = Ui.Label(t, "Rubies", string.Empty);
        gameOver.KillsLabel = Ui.Label(t, "Kills", string.Empty);
        gameOver.Replay = Ui.ImageButton(t, "Replay", "Replay");
        gameOver.MainMenu = Ui.ImageButton(t, "MainMenu", "Main menu");
        return gameOver;
    }

    private static Movie Movie(Transform parent)
    {
        var movie = Ui.Window<Movie>(parent, "IntroMovie", 0);
        var t = movie.transform;
        // The array is sized by MovieFrames, and i + 1 makes the texture names start at 1.
        movie.Images = new Texture2D[MovieFrames];
        for (var i = 0; i < MovieFrames; i++)
        {
            movie.Images[i] = Art.Texture("IntroFrame" + (i + 1));
        }
        movie.Frame = Build.Add<UITexture>(t, "Frame");
        // Two anchors, 2 units to the left and right of the panel.
        movie.LeftPosition = Build.Child(t, "LeftPosition", new Vector3(-2f, 0f, 0f)).transform;
        movie.RightPosition = Build.Child(t, "RightPosition", new Vector3(2f, 0f, 0f)).transform;
        movie.NextButton = Ui.OffsetButton(t, "Next", "Next");
        return movie;
    }

    private static Tutorial Tutorial(Transform parent)
    {
        var go = Build.Child(parent, "Tutorial");
        var t = go.transform;
        var tutorial = go.AddComponent<Tutorial>();
        // The finger, phone and arrow hints all start hidden, and so does the panel itself.
        tutorial.Label = Ui.Label(t, "Label", string.Empty);
        tutorial.Finger = Ui.Sprite(t, "Finger", "Finger");
        tutorial.Phone = Ui.Sprite(t, "Phone", "Phone");
        tutorial.Arrow = Ui.Sprite(t, "Arrow", "Arrow");
        tutorial.Finger.gameObject.SetActive(false);
        tutorial.Phone.gameObject.SetActive(false);
        tutorial.Arrow.gameObject.SetActive(false);
        // Skip is offered once the first prompt (the jump at the threshold) is done: Tutorial shows it then.
        tutorial.SkipButton = Ui.OffsetButton(t, "Skip", "Skip");
        tutorial.SkipButton.gameObject.SetActive(false);
        go.SetActive(false);
        return tutorial;
    }

    private static WeaponInfoTable WeaponInfo(Transform parent)
    {
        var go = Build.Child(parent, "WeaponInfo");
        var t = go.transform;
        var table = go.AddComponent<WeaponInfoTable>();
        table.Title = Ui.Label(t, "Title", string.Empty);
        // The title labels carry fixed text, and the value labels beside them start blank.
        Ui.Label(t, "DamageTitle", "Damage:");
        table.DamageValue = Ui.Label(t, "Damage", string.Empty);
        Ui.Label(t, "MagazineTitle", "Magazine:");
        table.MagazineValue = Ui.Label(t, "Magazine", string.Empty);
        table.NotesValue = Ui.Label(t, "Notes", string.Empty);
        table.OkBtn = Ui.ImageButton(t, "Ok", "OK");
        // The table starts inactive.
        go.SetActive(false);
        return table;
    }

    private static CameraEffectsUI CameraEffects(Transform parent)
    {
        var effects = Build.Child(parent, "CameraEffects").AddComponent<CameraEffectsUI>();
        var t = effects.transform;
        // Fade and both cinema bars use the black sprite. The blood splash uses "Button".
        effects.Fade = Ui.Sprite(t, "Fade", "Black");
        effects.BloodSplash = Ui.Sprite(t, "BloodSplash", "Button");
        effects.CinemaTop = Ui.Sprite(t, "CinemaTop", "Black");
        effects.CinemaBottom = Ui.Sprite(t, "CinemaBottom", "Black");
        return effects;
    }
}
