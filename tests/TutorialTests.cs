/*
 * The tests play the tutorial as a player would. Start launches Level and clicks past four Next
 * prompts. PlayUntil then loops, reading the screen, recording which Steps prompt is showing, and
 * sending Answer's command until the target text appears. TutorialOption reads the Tutorial value
 * from OptionsStorage through Get, and FingerStopped is passed to Inside because it inspects a
 * live transform.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The tutorial road and its prompts, answered through the host's commands as a player does.
public class TutorialTests
{
    /// <summary>
    /// The prompts are listed in the order they must be seen. A repeated entry is recorded twice
    /// only if some sample between the two shows no listed prompt, because PlayUntil skips a prompt
    /// equal to the previous sample's.
    /// </summary>
    private static readonly string[] Steps =
    {
        "TUTORIAL Follow 1 minute instructions...",
        "Swipe to Jump",
        "Swipe to Slide",
        "Tap on the monster to kill him with Machete",
        "Tap on the monster to kill him with Machete",
        "This is Handgun Weapon",
        "Tap on the monster to shoot",
        "Good shot! Try again...",
        "Great! Now click on the Weapon button to reload it manually",
        "This is Shotgun Weapon",
        "Tap on the monsters to shoot",
        "Use Weapon button to reload it manually",
        "Choose another Weapon by clicking on the button",
        "This is Grenade Launcher",
        "Tap on the group of monsters to kill them all!",
        "Swipe to Jump (you will loose 10% of health if you fall into the pit)",
        "Swipe to Jump (you will loose 10% of health if you fall into the pit)",
        "Swipe to Jump (you will loose 10% of health if you fall into the river)",
        "Tilt your device to choose your way and collect rubies",
        "You are ready to escape... Good Luck!"
    };

    private static Launch Start(string prefs)
    {
        var game = new Launch(prefs, "Level", 1);
        for (var frame = 0; frame < 4; frame++)
        {
            game.Run("wait 1", "click Next");
        }
        return game;
    }

    // What a player does on the screen's prompt (null: nothing to do).
    private static string Answer(string screen)
    {
        // The enemy pattern takes a Tutorial-prefixed enemy whose state is not Die and captures
        // its screen position as "x y" for a tap command.
        var enemy = Regex.Match(screen, @"Tutorial\w+ \((?!Die)\w+\) \d+m at \((\d+ \d+)\)");
        // The Ok check comes first, so an open dialog is dismissed before any prompt behind it is
        // answered; "Swipe to Jump" is matched as a prefix, so the pit and river variants are
        // covered as well.
        if (screen.Contains("[Ok]")) return "click Ok";
        if (screen.Contains("\"Swipe to Jump")) return "swipe up";
        if (screen.Contains("\"Swipe to Slide\"")) return "swipe down";
        if ((screen.Contains("\"Tap on the") || screen.Contains("\"Good shot!")) && enemy.Success) return "tap " + enemy.Groups[1].Value;
        // The button name comes from the current weapon; for example, "weapon Shotgun" on the
        // screen gives "click ShotgunBtn".
        if (screen.Contains("reload it manually\"")) return "click " + Regex.Match(screen, @"weapon (\w+)").Groups[1].Value + "Btn";
        if (screen.Contains("\"Choose another Weapon")) return "click HandgunBtn";
        if (screen.Contains("\"Tilt your device")) return "tilt 0.5";
        return null;
    }

    // Plays on, answering every prompt, until the screen shows the text (returned); notes the steps seen on the way.
    private static string PlayUntil(Launch game, string text, List<string> seen = null)
    {
        // Starting from the last step already recorded stops a prompt that is still showing from
        // an earlier call from being added a second time.
        var last = seen != null ? seen.LastOrDefault() : null;
        // Each pass waits at least 0.2 seconds, so 1500 passes limit how long the game is played
        // before the test fails.
        for (var i = 0; i < 1500; i++)
        {
            var screen = game.Run("show");
            var step = Steps.FirstOrDefault(s => screen.Contains("\"" + s + "\""));
            if (step != null && step != last && seen != null) seen.Add(step);
            last = step;
            // The target is checked before answering, so the returned screen still shows its
            // prompt unanswered.
            if (screen.Contains(text)) return screen;
            var answer = Answer(screen);
            game.Run(answer ?? "wait 0.2", "wait 0.2");
        }
        throw new Xunit.Sdk.XunitException("never shown: " + text + "\n" + game.Output);
    }

    private static float Distance(string screen)
    {
        // Parse throws if the screen has no distance text.
        return float.Parse(Regex.Match(screen, @"distance (\d+)m").Groups[1].Value);
    }

    private static bool TutorialOption(Launch game)
    {
        return (bool)game.Get("Assembly-CSharp", "OptionsStorage", "Tutorial");
    }

    // The swipe prompts' finger stops moving once the swipe is made.
    private static void FingerStopped()
    {
        Assert.False(Holoville.HOTween.HOTween.IsLinkedTo(GameUI.Tutorial.Finger.transform));
    }

    [Fact]
    public void EveryPromptIsAnsweredInOrderThenGoodLuckSwitchesTheTutorialOffAndTheRunGoesOn()
    {
        var prefs = Launch.Prefs();
        using (var game = Start(prefs))
        {
            var seen = new List<string>();
            // PlayUntil stops at the Tilt prompt without answering it, which is where the tutorial
            // option must still be on and the swipe finger must be at rest.
            PlayUntil(game, "\"Tilt your device", seen);
            Assert.True(TutorialOption(game));
            game.Inside(FingerStopped);
            // The second call answers the Tilt prompt and goes on; reaching Good Luck turns the
            // option off.
            PlayUntil(game, "Good Luck!\"", seen);
            Assert.Equal(Steps, seen);
            Assert.False(TutorialOption(game));
            Assert.DoesNotContain("Exception", game.Output);

            // Tilt is returned to neutral, and ten seconds later the run must still be going and
            // more than 700 metres in.
            game.Run("tilt 0", "wait 10");
            var screen = game.Run("show");
            Assert.Contains("Flurry: Tutorial {Param=Completed}", game.Output);
            Assert.Contains("[Pause]", screen);
            Assert.DoesNotContain("[Skip]", screen);
            Assert.Contains("state Run", screen);
            Assert.True(Distance(screen) > 700);
            game.Run("quit");
        }
        Assert.Contains("Tutorial\t0", File.ReadAllText(prefs));
    }

    [Fact]
    public void SkipAsksNoGoesOnAndYesRestartsTheRunWithoutTheTutorial()
    {
        var prefs = Launch.Prefs();
        using (var game = Start(prefs))
        {
            Assert.DoesNotContain("[Skip]", PlayUntil(game, "\"Swipe to Jump\""));
            var screen = PlayUntil(game, "\"Swipe to Slide\"");
            // The distance at the slide prompt is kept to show that the run is held while the Skip
            // dialog is open and only moves on after the swipe.
            var distance = Distance(screen);

            game.Run("click Skip", "wait 1");
            Assert.Contains("\"Are you sure you want to skip Game Tutorial? (you can always enable it back in the Options screen)\"", game.Run("show"));
            game.Run("click No", "wait 1");
            screen = game.Run("show");
            Assert.Contains("\"Swipe to Slide\"", screen);
            Assert.Equal(distance, Distance(screen));
            game.Run("swipe down", "wait 1");
            Assert.True(Distance(game.Run("show")) > distance + 5);
            Assert.True(TutorialOption(game));

            // Yes restarts the run at the IntroCave block with the tutorial option off.
            game.Run("click Skip", "wait 1", "click Yes", "wait 1");
            Assert.Contains("block IntroCave", game.Run("show"));
            Assert.False(TutorialOption(game));
            game.Run("wait 15");
            screen = game.Run("show");
            Assert.True(Distance(screen) > 100);
            Assert.Contains("[Pause]", screen);
            Assert.DoesNotContain("[Skip]", screen);
            // Exactly one Started event is logged, so the restart does not start the tutorial
            // again.
            Assert.Single(Regex.Matches(game.Output, @"Tutorial \{Param=Started\}"));
            game.Run("quit");
        }
        Assert.Contains("Tutorial\t0", File.ReadAllText(prefs));
    }
}
