// The console host: plays Unity's part - registers the scenes built in code, runs the frame loop, turns typed
// commands into touches, clicks and keys, and prints what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Drives the game one fixed frame at a time and stands in for the player's finger and eyes. Each
/// command that changes input runs at least one frame before it answers, so the game reacts before
/// the next command is read.
/// </summary>
public class Host
{
    /// <summary>
    /// The fixed step for every frame, 30 frames a second. Wait turns seconds into frames with it:
    /// 0.5 s is 15 frames.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    // A finger holds a key for about 0.1 s.
    private const int KeyPressFrames = 3;

    /// <summary>
    /// Numbers are parsed and printed with a dot in every locale, so scripts read the same on any
    /// machine.
    /// </summary>
    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    /// <summary>
    /// The engine is reset before anything else is set up. Layers and library assets are built
    /// before any scene is registered. Level and TestLevel share one builder. Start must follow the
    /// constructor before any command runs.
    /// </summary>
    public Host(string prefsPath)
    {
        Engine.Reset();
        Screen.SetResolution(800, 480);
        PlayerPrefs.Open(prefsPath);
        LevelWorld.SetupLayers();
        LevelWorld.BuildAssets();
        Engine.RegisterScene("MainMenu", MainMenuScene.Create);
        Engine.RegisterScene("Level", LevelScene.Create);
        Engine.RegisterScene("TestLevel", LevelScene.Create);
    }

    /// <summary>
    /// The one frame after loading lets the new scene's objects start before the first command is
    /// read.
    /// </summary>
    public void Start(string scene)
    {
        Application.LoadLevel(scene);
        Step(1);
    }

    public void Step(int frames)
    {
        for (var i = 0; i < frames; i++)
        {
            Engine.Step(FrameTime);
        }
    }

    public void Wait(float seconds)
    {
        // Rounds to the nearest frame but never below one: 1 s gives 30 frames, and 0.01 s rounds
        // to 0 and still gives 1.
        Step(Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime)));
    }

    // Runs one typed command and returns (and prints) the answer.
    public string Execute(string line)
    {
        // The line splits into at most two parts, the command word and the rest. So "click Play
        // Again" keeps "Play Again" whole as its argument.
        var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        // A blank line or one starting with "#" returns an empty answer and prints nothing.
        if (parts.Length == 0 || parts[0].StartsWith("#"))
        {
            return string.Empty;
        }
        var argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        string answer;
        // A number that does not parse and a tap given one coordinate become "bad argument". Any
        // other exception is not caught here.
        try
        {
            // Only the command word is lower-cased; the argument keeps its case for the name and
            // label matching below.
            answer = Run(parts[0].ToLowerInvariant(), argument);
        }
        catch (FormatException)
        {
            answer = "bad argument: " + line;
        }
        catch (IndexOutOfRangeException)
        {
            answer = "bad argument: " + line;
        }
        Console.WriteLine(answer);
        return answer;
    }

    private string Run(string command, string argument)
    {
        switch (command)
        {
            case "wait":
                Wait(ParseFloat(argument));
                return "waited " + argument + " s";
            case "click":
                return Click(argument);
            case "slide":
                return Slide(argument);
            case "tap":
                // Expects "X Y" in screen pixels. "tap 400" has no xy[1], and the
                // IndexOutOfRangeException is answered as a bad argument.
                var xy = argument.Split(' ');
                Tap(new Vector2(ParseFloat(xy[0]), ParseFloat(xy[1])));
                return "tapped " + argument;
            case "swipe":
                return Swipe(argument);
            case "drag":
                return Drag(ParseFloat(argument));
            case "tilt":
                // "tilt 0.3" sets the acceleration to (0, -0.3, -1).
                Input.SetAcceleration(new Vector3(0f, -ParseFloat(argument), -1f));
                Step(1);
                return "tilted " + argument;
            case "key":
                if (argument.ToLowerInvariant() != "escape")
                {
                    return "unknown key: " + argument;
                }
                // The key press is fed again before each of the KeyPressFrames frames, so the key
                // stays down for about 0.1 s of game time.
                for (var i = 0; i < KeyPressFrames; i++)
                {
                    Input.PressKey(KeyCode.Escape);
                    Step(1);
                }
                return "pressed escape";
            case "pause":
                // The pause broadcast goes out before the prefs are saved, so handlers can write
                // their values first.
                Engine.Broadcast("OnApplicationPause", true);
                PlayerPrefs.Save();
                Step(1);
                return "app paused";
            case "resume":
                Engine.Broadcast("OnApplicationPause", false);
                Step(1);
                return "app resumed";
            case "show":
                return Show();
            case "quit":
                // Program stops reading input when it gets the answer "quit".
                Quit();
                return "quit";
            default:
                return "unknown command: " + command;
        }
    }

    public void Quit()
    {
        Engine.Broadcast("OnApplicationQuit", null);
        PlayerPrefs.Save();
    }

    private static float ParseFloat(string text)
    {
        return float.Parse(text, NumberStyles.Float, Invariant);
    }

    // Clicks: a visible button, found by its object's name or its label's text.
    private string Click(string name)
    {
        // Buttons come in the order FindObjectsOfType returns them. When two visible buttons
        // match, the first one wins.
        var button = Buttons().FirstOrDefault(b => Matches(b, name));
        if (button == null)
        {
            return "no visible button '" + name + "'";
        }
        // The button is described before the click, because the click and the frame after it can
        // change or hide it.
        var shown = Describe(button);
        UICamera.Click(button);
        Step(1);
        return "clicked " + shown;
    }

    private string Slide(string argument)
    {
        // The split is at the last space, so slider names may hold spaces. In "slide Music Volume
        // 0.5" the name is "Music Volume" and the value is "0.5".
        var split = argument.LastIndexOf(' ');
        if (split < 0)
        {
            return "slide NAME VALUE";
        }
        var name = argument.Substring(0, split);
        var slider = UnityEngine.Object.FindObjectsOfType(typeof(UISlider)).Cast<UISlider>()
            .FirstOrDefault(s => Same(s.name, name) && NGUITools.IsVisible(s.gameObject));
        if (slider == null)
        {
            return "no visible slider '" + name + "'";
        }
        // The answer reads the value back from the slider after the frame, not from the typed
        // text.
        slider.sliderValue = ParseFloat(argument.Substring(split + 1));
        Step(1);
        return "slider " + slider.name + " = " + slider.sliderValue.ToString("0.00", Invariant);
    }

    // The buttons a finger could press now: visible, with an enabled collider, not behind a shown message box.
    private static List<GameObject> Buttons()
    {
        // The modal is the first message box whose collider is enabled and whose label is visible.
        // While one exists, only buttons under its transform count.
        var modal = UnityEngine.Object.FindObjectsOfType(typeof(MessageBox)).Cast<MessageBox>()
            .FirstOrDefault(m => m.collider != null && m.collider.enabled && NGUITools.IsVisible(m.MessageLabel));
        return UnityEngine.Object.FindObjectsOfType(typeof(UIEventListener)).Cast<UIEventListener>()
            .Select(l => l.gameObject)
            .Where(go => go.collider != null && go.collider.enabled && NGUITools.IsVisible(go))
            .Where(go => modal == null || go.transform.IsChildOf(modal.transform))
            .ToList();
    }

    private static bool Matches(GameObject button, string name)
    {
        var label = button.GetComponentInChildren<UILabel>();
        // && binds tighter than ||, so the object's name is tried first, then the text of its
        // first child label.
        return Same(button.name, name) || label != null && Same(label.text, name);
    }

    private static bool Same(string a, string b)
    {
        return string.Equals(Flat(a), Flat(b), StringComparison.OrdinalIgnoreCase);
    }

    private static string Flat(string text)
    {
        // Runs of spaces, tabs and line breaks collapse to one space, and null counts as empty. So
        // "Play\n  Again" matches "play again".
        return string.Join(" ", (text ?? string.Empty).Split(new[] { ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries));
    }

    private static string Describe(GameObject button)
    {
        // Uses the first visible child label. Its text is shown only when it differs from the
        // button's name.
        var label = button.GetComponentsInChildren<UILabel>().FirstOrDefault(NGUITools.IsVisible);
        var text = label != null && !Same(label.text, button.name) && Flat(label.text).Length > 0 ? ": " + Flat(label.text) : string.Empty;
        // Sprites named "Button" are the plain background and are skipped. The first other visible
        // sprite names the state. A button "Play" with label "Start" and sprite "Icon" prints
        // "[Play: Start (Icon)]".
        var sprite = button.GetComponentsInChildren<UISprite>().FirstOrDefault(s => NGUITools.IsVisible(s) && s.spriteName != "Button");
        var state = sprite != null && !string.IsNullOrEmpty(sprite.spriteName) ? " (" + sprite.spriteName + ")" : string.Empty;
        return "[" + button.name + text + state + "]";
    }

    // Touches: one finger, fed to the engine frame by frame.
    private void Tap(Vector2 position)
    {
        // A tap takes two frames at one position: Began, then Ended, each with a zero delta.
        Input.SetTouches(new Touch(0, position, Vector2.zero, TouchPhase.Began));
        Step(1);
        Input.SetTouches(new Touch(0, position, Vector2.zero, TouchPhase.Ended));
        Step(1);
    }

    /// <summary>
    /// A stroke takes frames + 2 frames: Began at from, then frames Moved steps along the straight
    /// line, then Ended at to. Each Moved touch carries the step since the last position as its
    /// delta.
    /// </summary>
    private void Stroke(Vector2 from, Vector2 to, int frames)
    {
        Input.SetTouches(new Touch(0, from, Vector2.zero, TouchPhase.Began));
        Step(1);
        var last = from;
        for (var i = 1; i <= frames; i++)
        {
            var position = Vector2.Lerp(from, to, i / (float)frames);
            Input.SetTouches(new Touch(0, position, position - last, TouchPhase.Moved));
            Step(1);
            last = position;
        }
        Input.SetTouches(new Touch(0, to, Vector2.zero, TouchPhase.Ended));
        Step(1);
    }

    private string Swipe(string direction)
    {
        // At 800×480 a swipe is 96 px long and starts at (400, 360). An up swipe ends at (400,
        // 456).
        var length = Screen.height * 0.2f;
        var from = new Vector2(Screen.width * 0.5f, Screen.height * 0.75f);
        Vector2 delta;
        switch (direction.ToLowerInvariant())
        {
            case "up":
                delta = new Vector2(0f, length);
                break;
            case "down":
                delta = new Vector2(0f, -length);
                break;
            case "left":
                delta = new Vector2(-length, 0f);
                break;
            case "right":
                delta = new Vector2(length, 0f);
                break;
            default:
                return "swipe up|down|left|right";
        }
        Stroke(from, from + delta, 4);
        return "swiped " + direction;
    }

    // A drag that starts on the player (his body on screen) and moves sideways.
    private string Drag(float dx)
    {
        if (Player.Instance == null)
        {
            return "no player to drag";
        }
        // The drag starts one unit above the player's origin, projected to the screen. dx is in
        // pixels, and a positive value moves right.
        var from = (Vector2)Camera.main.WorldToScreenPoint(Player.Instance.transform.position + Vector3.up);
        Stroke(from, from + new Vector2(dx, 0f), 6);
        return "dragged " + dx.ToString(Invariant);
    }

    // The screen: the scene, every visible label and button, sliders, the ad banner, and the run.
    public string Show()
    {
        var text = new StringBuilder();
        text.AppendLine("scene: " + Application.loadedLevelName);
        var buttons = Buttons();
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
        {
            // Labels inside a listed button are left out here; Describe already reports them on
            // the buttons line.
            if (NGUITools.IsVisible(label) && Flat(label.text).Length > 0 && !buttons.Any(b => label.transform.IsChildOf(b.transform)))
            {
                text.AppendLine("  \"" + Flat(label.text) + "\"");
            }
        }
        text.AppendLine("buttons: " + string.Join(" ", buttons.Select(b => Describe(b)).ToArray()));
        var sliders = UnityEngine.Object.FindObjectsOfType(typeof(UISlider)).Cast<UISlider>().Where(s => NGUITools.IsVisible(s.gameObject)).ToArray();
        if (sliders.Length > 0)
        {
            text.AppendLine("sliders: " + string.Join(" ", sliders.Select(s => s.name + "=" + s.sliderValue.ToString("0.00", Invariant)).ToArray()));
        }
        foreach (UITexture picture in UnityEngine.Object.FindObjectsOfType(typeof(UITexture)))
        {
            if (NGUITools.IsVisible(picture) && picture.mainTexture != null)
            {
                text.AppendLine("picture: " + picture.mainTexture.name);
            }
        }
        foreach (UIFilledSprite bar in UnityEngine.Object.FindObjectsOfType(typeof(UIFilledSprite)))
        {
            if (NGUITools.IsVisible(bar))
            {
                // A green channel above 0.5 reads as yellow when red is also above 0.5, and as
                // green otherwise. Everything else reads as red.
                var colour = bar.color.g > 0.5f ? (bar.color.r > 0.5f ? "yellow" : "green") : "red";
                // A fillAmount of 0.75 prints as "75%".
                text.AppendLine(string.Format(Invariant, "bar: {0} {1:0}% {2}", bar.name, bar.fillAmount * 100f, colour));
            }
        }
        if (HUD.Instance != null)
        {
            var crosshair = HUD.Instance.Crosshair.GetComponentInChildren<UISprite>();
            if (crosshair != null && NGUITools.IsVisible(crosshair))
            {
                text.AppendLine("crosshair: " + crosshair.spriteName);
            }
        }
        foreach (ImageSelector selector in UnityEngine.Object.FindObjectsOfType(typeof(ImageSelector)))
        {
            if (NGUITools.IsVisible(selector.gameObject))
            {
                text.AppendLine("selector: " + selector.name + "=" + selector.Image);
            }
        }
        var music = UnityEngine.Object.FindObjectOfType(typeof(Audio)) as Audio;
        if (music != null && music.audio.clip != null)
        {
            text.AppendLine("music: " + music.audio.clip.name + (music.audio.isPlaying ? " playing" : " stopped"));
        }
        text.AppendLine("ads: " + (AdsManager.Instance == null ? "none" : AdsManager.Instance.IsShown ? "banner shown" : "banner hidden"));
        if (Player.Instance != null)
        {
            ShowRun(text);
        }
        return text.ToString().TrimEnd();
    }

    private static void ShowRun(StringBuilder text)
    {
        var player = Player.Instance;
        // Only Firearms add their magazine and rounds, printed as "Magazine:Rounds". Other weapons
        // show just their name.
        var weapon = player.Weapon == null ? "none" : player.Weapon.name + (player.Weapon is Firearms ? " " + player.Weapon.Magazine + ":" + player.Weapon.Rounds : string.Empty);
        text.AppendLine(string.Format(Invariant, "run: distance {0:0}m, health {1}, rubies {2}, state {3}{4}, weapon {5}, block {6}, side {7:0.0}",
            player.Distance, player.Health, player.Ruby, player.State, player.IsDied ? " (dead)" : string.Empty, weapon,
            player.Block == null ? "none" : player.Block.name, player.Deviation));
        var camera = Camera.main;
        if (camera == null)
        {
            return;
        }
        // Entries are keyed by distance from the player. The list prints the nearest ten, closest
        // first.
        var near = new List<KeyValuePair<float, string>>();
        foreach (Enemy enemy in UnityEngine.Object.FindObjectsOfType(typeof(Enemy)))
        {
            // aim at the middle of what a shot hits (the target trigger's box stands on the enemy's feet)
            var target = enemy.transform.FindChildRecursively("TargetTrigger");
            // Without a TargetTrigger that has a collider, the enemy's own origin is used instead.
            var aim = target != null && target.collider != null ? target.collider.bounds.center : enemy.transform.position;
            AddNear(near, camera, player, enemy.name, aim, " (" + enemy.State + ")");
        }
        foreach (PickUp pickUp in UnityEngine.Object.FindObjectsOfType(typeof(PickUp)))
        {
            AddNear(near, camera, player, pickUp.name, pickUp.transform.position, string.Empty);
        }
        text.AppendLine("near: " + (near.Count == 0 ? "nothing" : string.Join(", ", near.OrderBy(n => n.Key).Take(10).Select(n => n.Value).ToArray())));
    }

    private static void AddNear(List<KeyValuePair<float, string>> near, Camera camera, Player player, string name, Vector3 position, string note)
    {
        var distance = Vector3.Distance(player.transform.position, position);
        var screen = camera.WorldToScreenPoint(position);
        // Skips anything more than 60 units away, behind the camera (z ≤ 0), or outside the screen
        // rectangle.
        if (distance > 60f || screen.z <= 0f || screen.x < 0 || screen.x > Screen.width || screen.y < 0 || screen.y > Screen.height)
        {
            return;
        }
        // Screen coordinates are rounded to whole pixels, as in "Bat (Fly) 12m at (400 300)".
        near.Add(new KeyValuePair<float, string>(distance, string.Format(Invariant, "{0}{1} {2:0}m at ({3:0} {4:0})", name, note, distance, screen.x, screen.y)));
    }
}
