/*
 * Plays the Level scene through host text commands (wait, click, tap, swipe, drag, tilt, pause,
 * resume, quit) and checks what the show command prints, the analytics and ads lines in
 * Launch.Output, and the prefs file saved once a launch ends. LevelPlay, the base of both test
 * classes, starts a seeded launch past the intro, reads figures off the screen, waits for a
 * pattern in 0.1 s steps while closing found-weapon tables, shoots a monster and passes an
 * obstacle. Screens are plain text, so each assertion pulls its figures out with Number or a regex
 * and rests on the show command's wording.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The Level scene played through the host's commands as a player would.
public class LevelTests : LevelPlay
{
    [Fact]
    public void TheFirstRunPlaysTheMovieAndTheTorchRunAndAReplaySkipsTheMovie()
    {
        // No Start helper here: the intro movie is clicked through by hand.
        using (var game = new Launch(Launch.Prefs("Tutorial\t0"), "Level", 5))
        {
            game.Run("wait 1");
            // The newline after [Next] makes it the only button shown.
            See(game, "buttons: [Next]\n", "picture: IntroFrame1");
            game.Run("click Next", "wait 0.5", "click Next", "wait 0.5", "click Next", "wait 0.5");
            See(game, "picture: IntroFrame4");
            // The last two clicks close the movie; the torch run follows with no weapon, no
            // picture and no Pause button.
            game.Run("click Next", "click Next", "wait 1");
            var torch = See(game, "weapon none, block IntroCave", "music: GameMusic playing");
            Assert.DoesNotMatch("picture:|\\[Pause\\]", torch);
            // Five seconds on, the run proper has begun: Pause is up, the Machete in hand and the
            // distance beyond the torch run's.
            game.Run("wait 5");
            var run = See(game, "[Pause]", "weapon Machete");
            Assert.True(Number(run, "distance") > Number(torch, "distance"));

            // A confirmed replay goes straight to the torch run in IntroCave with no movie
            // picture, and the distance starts again below the first run's.
            game.Run("click Pause", "wait 1", "click Replay", "wait 1", "click Yes", "wait 1", "swipe up");
            var replay = See(game, "block IntroCave", "state Run");
            Assert.DoesNotMatch("picture:|\\[Pause\\]", replay);
            Assert.True(Number(replay, "distance") < Number(run, "distance"));
            game.Run("wait 6");
            See(game, "[Pause]");
            game.Inside(NoErrors);
        }
    }

    [Fact]
    public void TheRoadIsBuiltAheadThroughCanyonMinesAndRiverWithoutErrors()
    {
        // ZoneChangeDistance 300 is below the 2200 m run here, so passages can change the zone on
        // the way.
        using (var game = Start(7, "Tutorial\t0", "ZoneChangeDistance\t300"))
        {
            game.Inside(GodMode);
            var blocks = new HashSet<string>();
            string screen;
            do
            {
                // Until clicks Ok while a found weapon's table is open, so the screen returned
                // shows none.
                screen = Until(game, now => !now.Contains("[Ok]"), "no weapon table");
                // The block name is sampled once per second of play until 2200 m.
                blocks.Add(Regex.Match(screen, "block (\\w+)").Groups[1].Value);
                game.Run("wait 1");
            }
            while (Number(screen, "distance") < 2200);
            // Assert.Subset checks that each listed block was seen at least once; other blocks may
            // show too.
            Assert.Subset(blocks, new HashSet<string> { "IntroCave", "Cave2Canyon", "LeftTurn", "RightTurn", "PitFork", "RiverFork", "River", "Canyon2Mines", "Cave", "Mines2Canyon" });
            // The Shotgun was found on the way, is in hand and its find was reported to Flurry.
            Assert.Contains("weapon Shotgun", screen);
            Assert.Contains("Flurry: Weapon Found {Param=Shotgun}", game.Output);
            game.Inside(NoErrors);
        }
    }

    [Fact]
    public void SwipesJumpAndCrouchDragAndTiltShiftSidewaysAndATapShoots()
    {
        using (var game = Start(5, "Tutorial\t0", "Picked_Handgun\t1", "RoundCount_Handgun\t40"))
        {
            game.Run("swipe up");
            See(game, "state Jump");
            game.Run("wait 1.5", "swipe down");
            See(game, "state Crouch");
            // A drag of 150 moves the player to a side above 0.5, a tilt of -0.8 to one below
            // -0.5, and a tilt of 0 follows.
            game.Run("wait 1.5", "drag 150", "wait 0.2");
            Assert.True(Side(Show(game)) > 0.5f);
            game.Run("tilt -0.8", "wait 0.5");
            Assert.True(Side(Show(game)) < -0.5f);
            // Taps at (760, 300) and (60, 40) fire nothing, so the Handgun stays 8:32; the tap at
            // (400, 400) then spends one round.
            game.Run("tilt 0", "wait 0.5", "tap 760 300", "wait 0.5", "tap 60 40", "wait 0.5");
            See(game, "weapon Handgun 8:32");
            game.Run("tap 400 400", "wait 0.5");
            See(game, "weapon Handgun 7:32");
        }
    }

    [Fact]
    public void WeaponsKillReloadSwitchAndKeepTheirRounds()
    {
        // The Shotgun is owned with no saved rounds, the Handgun's 20 show as 8:12 and the
        // launcher's 6 as 6:0.
        var prefs = Launch.Prefs("Tutorial\t0", "Picked_Shotgun\t1", "Picked_Handgun\t1", "RoundCount_Handgun\t20", "Picked_GrenadeLauncherRGP40\t1", "RoundCount_GrenadeLauncherRGP40\t6");
        string screen;
        using (var game = Start(prefs, 1))
        {
            // The launcher is in hand at the start.
            See(game, "weapon GrenadeLauncherRGP40 6:0", "[HandgunBtn: 8:12]");
            // The taps ShootEnemy needed are the rounds the launcher spent.
            See(game, "weapon GrenadeLauncherRGP40 " + (6 - ShootEnemy(game)) + ":0");
            game.Run("click HandgunBtn", "wait 0.5");
            See(game, "weapon Handgun 8:12");
            See(game, "weapon Handgun " + (8 - ShootEnemy(game)) + ":12");
            // Taps until the magazine is empty, 8 taps at most.
            for (var i = 0; i < 8 && !Show(game).Contains("weapon Handgun 0:12"); i++)
            {
                game.Run("tap 400 420", "wait 0.5");
            }
            See(game, "weapon Handgun 0:12");
            // An empty magazine reloads by itself: 12 spare give 8:4.
            game.Run("wait 1.5");
            See(game, "weapon Handgun 8:4");
            game.Run("tap 400 420", "wait 0.5", "tap 400 420", "wait 0.5");
            See(game, "weapon Handgun 6:4");
            // Clicking the button of the weapon in hand refills 6:4 to 8:2, and the tap that
            // follows leaves it 8:2.
            game.Run("click HandgunBtn", "wait 0.9", "tap 400 420", "wait 0.6");
            See(game, "weapon Handgun 8:2");
            game.Run("click MacheteBtn", "wait 0.5", "quit");
            screen = See(game, "weapon Machete");
        }
        // Quitting saves each weapon's magazine plus spare: 8 + 2 = 10 for the Handgun, and for
        // the launcher the two figures on its button.
        var saved = File.ReadAllText(prefs);
        Assert.Contains("RoundCount_Handgun\t10", saved);
        var launcher = Regex.Match(screen, "GrenadeLauncherBtn: (\\d+):(\\d+)");
        Assert.Contains("RoundCount_GrenadeLauncherRGP40\t" + (int.Parse(launcher.Groups[1].Value) + int.Parse(launcher.Groups[2].Value)), saved);
    }

    [Fact]
    public void MonstersChaseAndHitForTenAndKillsAreCounted()
    {
        using (var game = Start(5, "Tutorial\t0", "Picked_Handgun\t1", "RoundCount_Handgun\t40"))
        {
            // Reads the health once a monster chases within 29 m; the next drop must be exactly
            // 10.
            var health = Number(Until(game, "(Orc|Zombie|Werewolf) \\(Chase\\) [12]?\\dm"), "health");
            Assert.Equal(health - 10, Number(Until(game, screen => Number(screen, "health") < health, "a hit"), "health"));
            ShootEnemy(game);
            ShootEnemy(game);
            // Leaving through the main menu ends the run, whose two kills show as both best and
            // total.
            game.Run("click Pause", "wait 1", "click Main menu", "wait 1", "click Yes", "wait 2", "click Stats", "wait 1");
            See(game, "\"Max monsters killed: 2\"", "\"Total monsters killed: 2\"");
        }
    }

    [Fact]
    public void ObstaclesHitForTenUnlessDodgedAndThePitAndTheRiverCostTen()
    {
        using (var game = Start(12, "Tutorial\t0"))
        {
            // With no action a threshold trips the player and an overhang hits him, each for 10; a
            // swipe down under an overhang costs nothing.
            PassObstacle(game, "Threshold", null, -10, "Stumble");
            PassObstacle(game, "Overhang", null, -10, "Crouch");
            PassObstacle(game, "Overhang", "swipe down", 0, "Crouch");
        }
        using (var game = Start(20, "Tutorial\t0"))
        {
            // Falling into the pit costs 10 and leads into a Cave block; jumping it costs nothing
            // and the road goes on to a LeftTurn.
            PassObstacle(game, "PitFork", null, -10, "Fall");
            // The lookahead skips screens still on the PitFork; the first block after it is
            // checked.
            Assert.Contains("block Cave,", Until(game, "block (?!PitFork)"));
        }
        using (var game = Start(20, "Tutorial\t0"))
        {
            PassObstacle(game, "PitFork", "swipe up", 0, "Jump");
            Assert.Contains("block LeftTurn,", Until(game, "block (?!PitFork)"));
        }
        using (var game = Start(9, "Tutorial\t0"))
        {
            // Missing the river fork costs 10, the player swims, and the next block is a River.
            PassObstacle(game, "RiverFork", null, -10, "Swim");
            Assert.Contains("block River,", Until(game, "block (?!RiverFork)"));
        }
    }

    [Fact]
    public void RubiesWeaponsAidKitsAndAmmoArePickedUp()
    {
        using (var game = Start(3, "Tutorial\t0"))
        {
            // Until tests its pattern before clicking Ok, so this screen still shows the found
            // message.
            var found = Until(game, "You found");
            Assert.Contains("\"You found Handgun Weapon\"", found);
            game.Run("wait 1");
            // While the found table is open the run stands still: a second later the distance
            // hasn't moved.
            Assert.Equal(Number(found, "distance"), Number(See(game, "[Ok]"), "distance"));
            game.Run("click Ok", "wait 1");
            var run = See(game, "weapon Handgun 8:0");
            Assert.True(Number(run, "distance") > Number(found, "distance"));
            Assert.True(Number(run, "rubies") > 0);
            // The rubies count is also shown as a quoted HUD label.
            Assert.Contains("\"" + Number(run, "rubies") + "\"", run);

            // aid kits are laid out only for a player at 30 health or less; from there on he takes no more damage
            var health = Number(Until(game, screen => Number(screen, "health") <= 30, "health at 30"), "health");
            game.Inside(GodMode);
            Until(game, screen =>
                {
                    var now = Number(screen, "health");
                    Assert.DoesNotContain("Game over", screen);
                    // At each step health may only fall or rise by exactly 10, one kit, and the
                    // game must not end; Until stops at the first rise.
                    Assert.True(now <= health || now == health + 10, "health rose from " + health + " to " + now);
                    var healed = now > health;
                    health = now;
                    return healed;
                }, "an aid kit");
            See(game, "weapon Handgun 8:0");
            // A later ammo pickup raises the Handgun's spare rounds above 0.
            Until(game, "weapon Handgun 8:[1-9]");
        }
    }

    [Fact]
    public void TheHudShowsDistanceHealthRubiesRoundsAndTheCrosshair()
    {
        using (var game = Start(5, "Tutorial\t0", "Picked_Handgun\t1", "RoundCount_Handgun\t40"))
        {
            // Weapon buttons show magazine:spare, 0:0 for the Machete, and the rubies label reads
            // "0".
            var screen = See(game, "[Pause]", "[MacheteBtn: 0:0] [HandgunBtn: 8:32]", "rubies 0,", "\"0\"");
            Assert.DoesNotContain("crosshair:", screen);
            // Number on a quote reads the first quoted number on the screen, which must lie 0 to 5
            // below the distance.
            Assert.InRange(Number(screen, "distance") - Number(screen, "\""), 0, 5);
            // The crosshair shows right after a shot and is gone a second later.
            game.Run("tap 400 420");
            See(game, "crosshair: Crosshair2");
            game.Run("wait 1");
            screen = See(game, "[HandgunBtn: 7:32]");
            Assert.DoesNotContain("crosshair:", screen);
            var colours = new HashSet<string>();
            // Samples the health bar every 0.6 s; the loop ends only at Game over.
            for (var before = screen; !screen.Contains("Game over"); )
            {
                game.Run("wait 0.6");
                var now = Show(game);
                var bar = Regex.Match(now, "bar: Fill (\\d+)% (\\w+)");
                var health = Number(now, "health");
                // The bar is checked only when the same health was read on three screens in a row.
                if (bar.Success && health == Number(screen, "health") && health == Number(before, "health"))
                {
                    // Fill equals health; green above 50, yellow above 20, red otherwise: 60 is
                    // green, 50 yellow, 20 red.
                    Assert.Equal(health + "% " + (health > 50 ? "green" : health > 20 ? "yellow" : "red"), bar.Groups[1].Value + "% " + bar.Groups[2].Value);
                    colours.Add(bar.Groups[2].Value);
                }
                before = screen;
                screen = now;
            }
            // By death the bar must have shown all three colours.
            Assert.Equal(3, colours.Count);
        }
    }

    [Fact]
    public void PauseStopsTheRunAndOffersResumeReplayMainMenuStoreAndOptions()
    {
        using (var game = Start(7, "Tutorial\t0"))
        {
            game.Run("click Pause", "wait 1");
            // Paused, the game lists five buttons and stops the music.
            var paused = See(game, "buttons: [Resume] [Replay] [MainMenu: Main menu] [Store] [Options]", "music: GameMusic stopped");
            game.Run("wait 2", "click Store", "wait 1");
            See(game, "\"Store\"");
            game.Run("click Back", "wait 1", "click Options", "wait 1");
            See(game, "\"Options\"");
            game.Run("click Back", "wait 1", "click Replay", "wait 1");
            // Replay asks to confirm; No keeps the pause.
            See(game, "buttons: [Btn1: Yes] [Btn3: No]");
            game.Run("click No", "wait 1");
            // After more than 2 s in menus the distance hasn't moved.
            Assert.Equal(Number(paused, "distance"), Number(See(game, "[Resume]"), "distance"));
            game.Run("click Resume", "wait 1");
            Assert.True(Number(See(game, "[Pause]"), "distance") > Number(paused, "distance"));
            // The host's pause command also pauses the run; resume alone doesn't restart it,
            // Resume still has to be clicked.
            game.Run("pause", "wait 1");
            See(game, "[Resume]");
            game.Run("resume", "click Resume", "wait 1");

            game.Run("click Pause", "wait 1", "click Replay", "wait 1", "click Yes", "wait 1");
            // A confirmed replay starts the distance over and logs the finished run with
            // Cause=Replay right after hiding the banner.
            Assert.True(Number(Show(game), "distance") < 20);
            Assert.Matches("Ads: banner hidden\\s+Flurry: Distance Run \\{Distance=[^ ]+ Cause=Replay\\}", game.Output);
            // Refusing to leave keeps the Level scene; accepting goes to the main menu and logs
            // Cause=MainMenu.
            game.Run("wait 7", "click Pause", "wait 1", "click Main menu", "wait 1", "click No", "wait 1");
            See(game, "scene: Level");
            game.Run("click Main menu", "wait 1", "click Yes", "wait 2");
            See(game, "buttons: [Play] [Options] [Store] [Stats]");
            Assert.Contains("Cause=MainMenu}", game.Output);
        }
    }

    [Fact]
    public void DeathShowsTheGameOverFiguresAndTheFiguresLastIntoTheNextLaunch()
    {
        var prefs = Launch.Prefs("Tutorial\t0", "Picked_Shotgun\t1", "RoundCount_Shotgun\t10");
        var kills = new int[2];
        string over = null;
        using (var game = Start(prefs, 5))
        {
            // One kill first, so the first run's kill count is above 0.
            ShootEnemy(game);
            game.Run("click Pause", "wait 1", "click Resume", "wait 1");
            // Two runs to death: the first is replayed, the second is left through the main menu.
            for (var run = 0; run < 2; run++)
            {
                Until(game, "\"Game over\"");
                game.Run("wait 1");
                over = See(game, "(dead)", "buttons: [Replay] [MainMenu: Main menu]");
                // The game over figures match the HUD's distance and rubies to within 1.
                Assert.InRange(Number(over, "distance") - Number(over, "Distance:"), 0, 1);
                Assert.InRange(Number(over, "rubies") - Number(over, "Rubies:"), 0, 1);
                kills[run] = Number(over, "Monsters killed:");
                if (run == 0)
                {
                    Assert.True(kills[0] > 0);
                    Assert.Contains("Flurry: Death Statistics {", game.Output);
                    game.Run("click Replay", "wait 1");
                    See(game, "health 100,", "block IntroCave");
                }
            }
            game.Run("click Main menu", "wait 2", "quit");
            See(game, "buttons: [Play] [Options] [Store] [Stats]");
        }
        // Saved on quit: 2 runs, the better run's kills as Monsters_Killed, both runs' sum as
        // TotalKills, and the Shotgun's find.
        var saved = File.ReadAllText(prefs);
        Assert.Contains("TotalRuns\t2", saved);
        Assert.Contains("Monsters_Killed\t" + System.Math.Max(kills[0], kills[1]), saved);
        Assert.Contains("TotalKills\t" + (kills[0] + kills[1]), saved);
        Assert.Contains("Shotgun_Found\t1", saved);
        // A new launch on the same prefs, from the main menu: the stats and the rubies of the
        // second death carry over and the Shotgun keeps its button.
        using (var game = new Launch(prefs))
        {
            game.Run("click Stats", "wait 1");
            See(game, "\"Total runs: 2\"");
            game.Run("click Back", "wait 1", "click Play", "wait 2", "click Next", "wait 0.5", "click Next", "wait 0.5", "click Next", "wait 0.5", "click Next", "wait 6.5");
            See(game, "rubies " + Number(over, "rubies") + ",", "[ShotgunBtn:");
        }
    }

    [Fact]
    public void TheSessionTheStorePurchaseAndTheBannerAreReported()
    {
        var prefs = Launch.Prefs("Tutorial\t0", "Ruby\t500", "Picked_Handgun\t1", "RoundCount_Handgun\t16");
        using (var game = new Launch(prefs, "Level", 7))
        {
            game.Run("wait 1", "click Next", "wait 0.5", "click Next", "wait 0.5", "click Next", "wait 0.5", "click Next", "wait 3");
            Assert.Contains("Flurry: session started", game.Output);
            // Three seconds after the movie the session is reported but no banner is shown yet;
            // four seconds more and it is.
            Assert.DoesNotContain("Ads: banner shown", game.Output);
            game.Run("wait 4");
            Assert.Contains("Ads: banner shown", game.Output);
            // A handgun ammo buy in the store, reached through the pause menu.
            game.Run("click Pause", "wait 1", "click Store", "wait 1", "click HandgunAmmoBtn", "wait 1", "click Back", "wait 1", "click Resume", "wait 1");
            Assert.Contains("Flurry: Store Buy {Param=Handgun}", game.Output);
            game.Run("pause", "wait 1");
            // Sending the app to background logs the run with Cause=Appbackground; quitting then
            // ends the session.
            Assert.Matches("Flurry: Distance Run \\{Distance=[^ ]+ Cause=Appbackground\\}", game.Output);
            game.Run("quit");
            Assert.Contains("Flurry: session ended", game.Output);
        }
        // 16 rounds plus the 10 bought give the 26 saved.
        Assert.Contains("RoundCount_Handgun\t26", File.ReadAllText(prefs));
    }

    private static void GodMode()
    {
        // Called through Inside, so this sets god mode in the launch's own copy of the game.
        Constants.IsGodMode = true;
    }

    private static void NoErrors()
    {
        Assert.Empty(UnityEngine.Engine.Errors);
    }
}

// A player's view of a run: starting one, reading the screen, waiting for something on it, shooting a monster.
public abstract class LevelPlay
{
    protected static Launch Start(int seed, params string[] prefs)
    {
        // Writes the lines into a new prefs file and starts from it.
        return Start(Launch.Prefs(prefs), seed);
    }

    // A fresh launch of the Level scene, through the intro movie and the torch run, up to the HUD.
    protected static Launch Start(string prefs, int seed)
    {
        var game = new Launch(prefs, "Level", seed);
        // One second for the first movie frame, four Next clicks to close it, and 6.5 s of torch
        // run to reach the HUD.
        game.Run("wait 1", "click Next", "wait 0.5", "click Next", "wait 0.5", "click Next", "wait 0.5", "click Next", "wait 6.5");
        return game;
    }

    protected static string Show(Launch game)
    {
        // Carriage returns are dropped so that "\n" in expected texts matches on any platform.
        return game.Run("show").Replace("\r", string.Empty);
    }

    // The screen, checked to show each of the texts.
    protected static string See(Launch game, params string[] texts)
    {
        var screen = Show(game);
        foreach (var text in texts)
        {
            Assert.Contains(text, screen);
        }
        return screen;
    }

    // The number after a name on the screen ("health 90" -> 90).
    protected static int Number(string screen, string name)
    {
        // The first match counts and the space is optional, so "Distance:120" and "Distance: 120"
        // both give 120; with no match int.Parse gets an empty string and throws.
        return int.Parse(Regex.Match(screen, Regex.Escape(name) + " ?(-?\\d+)").Groups[1].Value);
    }

    protected static float Side(string screen)
    {
        // The invariant culture reads the dot the screen prints as the decimal separator.
        return float.Parse(Regex.Match(screen, "side (-?[0-9.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
    }

    // Runs the game in steps of 0.1 s (up to 90 s) until the screen matches; a found weapon's table is closed on the way.
    protected static string Until(Launch game, string pattern)
    {
        return Until(game, screen => Regex.IsMatch(screen, pattern), pattern);
    }

    /// <summary>
    /// done is tested before each step, so a screen already matching is returned with no time
    /// passing; an open [Ok] table is clicked instead of waiting, and that click uses one of the
    /// 900 tries.
    /// </summary>
    protected static string Until(Launch game, System.Func<string, bool> done, string what)
    {
        for (var i = 0; i < 900; i++)
        {
            var screen = Show(game);
            if (done(screen))
            {
                return screen;
            }
            game.Run(screen.Contains("[Ok]") ? "click Ok" : "wait 0.1");
        }
        // Assert.Fail throws, so the null return is never reached.
        Assert.Fail("the screen never showed " + what + ":\n" + Show(game));
        return null;
    }

    // Taps the nearest monster 15-30 m away (a steady aim) where a tap counts, again while it lives (a zombie takes two
    // handgun bullets); returns the shots it took to kill one (or to blow it to pieces).
    protected static int ShootEnemy(Launch game)
    {
        var trace = string.Empty;
        for (var shots = 1; shots <= 4; shots++)
        {
            // Each try picks a target afresh from the current screen.
            var target = Target(Until(game, screen => Target(screen) != null, "a monster to shoot"));
            // A kill is judged by that kind's counts: more of it in Die, or fewer alive, than
            // before the tap.
            var alive = target.Groups[1].Value + " \\((Idle|Chase|Attack)\\)";
            var dead = target.Groups[1].Value + " \\(Die\\)";
            var before = Show(game);
            game.Run("tap " + target.Groups[2].Value + " " + target.Groups[3].Value);
            trace += "\ntap at " + target.Value;
            // Up to 1.2 s of play for the shot to take effect.
            for (var i = 0; i < 12; i++)
            {
                game.Run("wait 0.1");
                var now = Show(game);
                if (Regex.Matches(now, dead).Count > Regex.Matches(before, dead).Count || Regex.Matches(now, alive).Count < Regex.Matches(before, alive).Count)
                {
                    return shots;
                }
                // Each wait's near: line goes into the failure message.
                trace += "\n" + Regex.Match(now, "near: .*").Value;
            }
        }
        Assert.Fail("four taps killed no monster:" + trace);
        return 0;
    }

    private static Match Target(string screen)
    {
        // A target is Idle, chasing or attacking 15 to 29 m away, shown at x up to 680 and y above
        // 96: "Orc (Chase) 22m at (400 310)" qualifies, the same at (700 310) does not.
        return Regex.Matches(screen, "(\\w+) \\((?:Idle|Chase|Attack)\\) (?:1[5-9]|2[0-9])m at \\((\\d+) (\\d+)\\)").Cast<Match>()
            .FirstOrDefault(m => int.Parse(m.Groups[2].Value) <= 680 && int.Parse(m.Groups[3].Value) > 96);
    }

    // Runs up to the next block of the kind, acts (or not), and checks the health change and a state on it.
    protected static void PassObstacle(Launch game, string block, string action, int change, string state)
    {
        // The health is read on the first screen matching the block pattern, before the action.
        var before = Number(Until(game, "block " + block), "health");
        var states = string.Empty;
        if (action != null)
        {
            game.Run(action);
        }
        string screen;
        do
        {
            screen = Show(game);
            // Every state shown from the action on is kept, so a brief one such as Jump is not
            // missed.
            states += Regex.Match(screen, "state \\w+").Value;
            game.Run("wait 0.1");
        }
        while (screen.Contains("block " + block + ","));
        Assert.Equal(before + change, Number(screen, "health"));
        Assert.Contains("state " + state, states);
    }
}
