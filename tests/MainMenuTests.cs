/*
 * Each test starts the game through Launch with a prefs file made by Launch.Prefs, sends it text
 * commands through Run, and searches the text that "show" returns. Tests that check saving run
 * "quit" and then read the same prefs file once the using block has disposed the game. A second
 * Launch on that file starts from the values the first one saved. OneClickSound is passed to
 * Inside so that its asserts can query live Unity objects.
 */
using System.IO;
using System.Linq;
using Xunit;

// The main menu scene and its windows, driven through the host's commands.
public class MainMenuTests
{
    /// <summary>
    /// Every screen check goes through this, so the asserts search only the text that "show"
    /// renders.
    /// </summary>
    private static string Screen(Launch game)
    {
        return game.Run("show");
    }

    [Fact]
    public void MainMenuOpensWithMusicAndItsFourButtons()
    {
        using (var game = new Launch(Launch.Prefs()))
        {
            var screen = Screen(game);
            // The buttons must appear in exactly this order and spacing, because the whole line is
            // matched as one string.
            Assert.Contains("buttons: [Play] [Options] [Store] [Stats]", screen);
            Assert.Contains("music: MainMenuMusic playing", screen);
        }
    }

    [Fact]
    public void PlayShowsLoadingAndLoadsTheLevel()
    {
        using (var game = new Launch(Launch.Prefs()))
        {
            game.Run("click Play");
            // Right after the click only the loading text is shown; the Level scene is reported
            // after one more second of waiting.
            Assert.Contains("\"Loading\"", Screen(game));
            game.Run("wait 1");
            Assert.Contains("scene: Level", Screen(game));
        }
    }

    [Fact]
    public void OptionsAreChangedSavedAndResetWithConfirmation()
    {
        // Ruby and Picked_Handgun are seeded as tab-separated key/value entries with no link to
        // the options, so the end of the test can show that an options reset leaves them
        // untouched.
        var prefs = Launch.Prefs("Ruby\t33", "Picked_Handgun\t1");
        using (var game = new Launch(prefs))
        {
            // The slider sets Music to 0.3, the Tutorial click turns its radio button off, and
            // RightArrow moves the crosshair selector from Crosshair to Crosshair2. "quit" comes
            // before the using block ends so the prefs file is written before it is read below.
            game.Run("click Options", "wait 1", "slide Music 0.3", "click Tutorial", "click RightArrow", "quit");
            var screen = Screen(game);
            Assert.Contains("Music=0.30", screen);
            Assert.Contains("[Tutorial (RadioButtonOff)]", screen);
            Assert.Contains("selector: Crosshair=Crosshair2", screen);
        }
        var saved = File.ReadAllText(prefs);
        Assert.Contains("MusicValue\t0.3", saved);
        Assert.Contains("Tutorial\t0", saved);
        // The crosshair choice is saved as the IsCustomCrosshair flag rather than under the
        // selector's name.
        Assert.Contains("IsCustomCrosshair\t1", saved);
        using (var game = new Launch(prefs))
        {
            game.Run("click Options", "wait 1", "click Reset", "wait 1");
            Assert.Contains("buttons: [Btn1: Yes] [Btn3: No]", Screen(game));
            game.Run("click No", "wait 1");
            // After No the music value is still the 0.30 loaded from the file, so the dialog alone
            // changes nothing.
            Assert.Contains("Music=0.30", Screen(game));
            game.Run("click Reset", "wait 1", "click Yes", "wait 1");
            var screen = Screen(game);
            // Only Yes restores the defaults: music 0.80, tutorial on and the first crosshair.
            Assert.Contains("Music=0.80", screen);
            Assert.Contains("[Tutorial (RadioButtonOn)]", screen);
            Assert.Contains("selector: Crosshair=Crosshair", screen);
            game.Run("key escape");
            // The check runs straight after the key press, before any wait, so only sounds started
            // by that single escape are counted.
            game.Inside(OneClickSound);
            game.Run("wait 1", "quit");
            Assert.Contains("[Play]", Screen(game));
        }
        saved = File.ReadAllText(prefs);
        Assert.Contains("Ruby\t33", saved);
        Assert.Contains("Picked_Handgun\t1", saved);
    }

    // A held back key acts once: one click sound from each back button.
    private static void OneClickSound()
    {
        var clicks = UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.AudioSource)).Cast<UnityEngine.AudioSource>()
            .Count(s => s.clip != null && s.clip.name == "ButtonClick" && s.isPlaying);
        // Each BackButton in the scene should account for exactly one playing click, so handling
        // the key twice would make the counts differ.
        Assert.Equal(UnityEngine.Object.FindObjectsOfType(typeof(BackButton)).Length, clicks);
    }

    [Fact]
    public void StatsShowTheSavedFiguresAndResetThemOnYes()
    {
        // Distance_Run holds 1234.5 but the window shows 1234, so the maximum distance is
        // displayed without its fraction.
        var prefs = Launch.Prefs("Distance_Run\t1234.5", "TotalDistance\t5000", "Monsters_Killed\t12", "TotalKills\t40", "TotalRuns\t7", "TotalRubiesCollected\t90", "Ruby\t33");
        using (var game = new Launch(prefs))
        {
            game.Run("click Stats", "wait 1");
            var screen = Screen(game);
            Assert.Contains("\"Max distance run: 1234\"", screen);
            Assert.Contains("\"Total distance run: 5000\"", screen);
            Assert.Contains("\"Max monsters killed: 12\"", screen);
            Assert.Contains("\"Total monsters killed: 40\"", screen);
            Assert.Contains("\"Total runs: 7\"", screen);
            Assert.Contains("\"Total rubies collected: 90\"", screen);
            Assert.Contains("\"33\"", screen);
            game.Run("click Reset statistics", "wait 1", "click Yes", "wait 1");
            screen = Screen(game);
            Assert.Contains("\"Max distance run: 0\"", screen);
            Assert.Contains("\"Total runs: 0\"", screen);
            // Resetting statistics zeros the figures but leaves the saved ruby count at 33.
            Assert.Contains("\"33\"", screen);
            game.Run("click Back", "wait 1");
            Assert.Contains("[Stats]", Screen(game));
        }
    }

    [Fact]
    public void GameCenterOpensFromStatsAndGoesBackToStats()
    {
        using (var game = new Launch(Launch.Prefs()))
        {
            game.Run("click Stats", "wait 1", "click Game Center", "wait 1");
            var screen = Screen(game);
            Assert.Contains("\"Game Center\"", screen);
            Assert.Contains("buttons: [Back]", screen);
            game.Run("click Back", "wait 1");
            // The GameCenter button is on the stats window, so finding it shows that Back returned
            // to Stats rather than to the menu.
            Assert.Contains("[GameCenter: Game Center]", Screen(game));
        }
    }

    [Fact]
    public void StoreSellsAmmoForSavedRubiesAndRefusesWhatItCannotSell()
    {
        var prefs = Launch.Prefs("Ruby\t160", "Picked_Handgun\t1", "RoundCount_Handgun\t12");
        using (var game = new Launch(prefs))
        {
            game.Run("click Store", "wait 1");
            Assert.Contains("\"160\"", Screen(game));
            game.Run("click HandgunAmmoBtn", "wait 1");
            var screen = Screen(game);
            // One handgun ammo purchase costs 50 rubies and adds 10 rounds: 160 becomes 110 and 12
            // becomes 22.
            Assert.Contains("\"110\"", screen);
            Assert.Contains("\"22\"", screen);

            game.Run("click ShotgunAmmoBtn", "wait 1");
            // A refused sale charges nothing, which the ruby arithmetic in the later purchases
            // depends on.
            Assert.Contains("You do not have shotgun yet.", Screen(game));
            game.Run("click Ok", "wait 1");

            game.Run("click HealthBtn", "wait 1");
            Assert.Contains("Your health is 100% full.", Screen(game));
            game.Run("click Ok", "wait 1");

            game.Run("click HandgunAmmoBtn", "wait 1", "click HandgunAmmoBtn", "wait 1", "click HandgunAmmoBtn", "wait 1");
            // Two more purchases succeed, taking 110 to 60 and then 10 rubies and 22 to 32 and
            // then 42 rounds; the third one is refused because 10 is less than 50.
            Assert.Contains("You need 50 rubies to buy Handgun Ammo but you only have 10 rubies.", Screen(game));
            game.Run("click Ok", "wait 1", "click Back", "wait 1", "quit");
            Assert.Contains("[Store]", Screen(game));
        }
        var saved = File.ReadAllText(prefs);
        Assert.Contains("Ruby\t10", saved);
        Assert.Contains("RoundCount_Handgun\t42", saved);
    }
}
