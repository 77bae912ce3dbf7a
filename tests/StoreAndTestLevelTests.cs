/*
 * Each test starts a run with StartRun and then drives the in-app store opened from the HUD ruby
 * icon, or watches the TestLevel scene. Distance extracts the "distance Nm" text, so a screen can
 * be compared with one taken earlier to tell whether the run was held or moved on. Purchases fail
 * unless ApprovePurchases is first passed to Inside to set the flag on InAppService.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The in-app store, from the HUD ruby icon, and the TestLevel scene.
public class StoreAndTestLevelTests
{
    private static Launch StartRun(string prefs, string scene)
    {
        var game = new Launch(prefs, scene, 3);
        // The four Next clicks get the run past the opening prompts, and the final eight seconds
        // let it get under way before any test acts.
        game.Run("wait 1", "click Next", "wait 0.5", "click Next", "wait 0.5", "click Next", "wait 0.5", "click Next", "wait 8");
        return game;
    }

    private static string Distance(string screen)
    {
        // The match keeps the word and the "m" unit so that it can be searched for as a substring
        // of a later screen.
        return Regex.Match(screen, "distance [0-9]+m").Value;
    }

    private static void ApprovePurchases()
    {
        // This is set inside the game, where the store reads it.
        InAppService.Instance.PurchasesApproved = true;
    }

    [Fact]
    public void InAppStoreLoadsItsPacksAndAPurchaseFailsOnTheUnpaidStore()
    {
        using (var game = StartRun(Launch.Prefs("Tutorial\t0", "Ruby\t42"), "Level"))
        {
            game.Run("click RubiesIcon", "wait 1");
            // The paused screen is kept because its distance text marks the point where the run
            // stopped.
            var paused = game.Run("show");
            Assert.Contains("\"Would you like to get more Rubies?\"", paused);
            game.Run("click Yes", "wait 1");
            Assert.Contains("\"Loading store...\"", game.Run("show"));
            game.Run("wait 2");
            var screen = game.Run("show");
            Assert.Contains("[Buy2000Rubies: Buy] [Buy10000Rubies: Buy] [Buy50000Rubies: Buy] [BuyRemoveAds: Buy] [RestorePurchases: Restore]", screen);
            // The distance is unchanged after the store loads, so the run stays held while the
            // store is open.
            Assert.Contains(Distance(paused), screen);
            game.Run("click Buy10000Rubies", "wait 0.5");
            Assert.Contains("\"Processing purchase...\"", game.Run("show"));
            game.Run("wait 2");
            screen = game.Run("show");
            Assert.Contains("\"There was a problem during purchase: the app store refused the payment.\"", screen);
            Assert.Contains("buttons: [Btn1: Retry] [Btn3: Ok]", screen);
            game.Run("click Retry", "wait 2");
            // Retry fails in the same way, because nothing approved purchases in this test.
            Assert.Contains("There was a problem during purchase", game.Run("show"));
            game.Run("click Ok", "wait 1", "click Back", "wait 2");
            screen = game.Run("show");
            // The ruby count is still 42, and after Back the run moves on, so the distance
            // recorded when the game paused no longer appears.
            Assert.Contains("rubies 42,", screen);
            Assert.Contains("[Pause]", screen);
            Assert.DoesNotContain(Distance(paused), screen);
        }
    }

    [Fact]
    public void APaidPurchaseAddsRubiesAndRemovingAdsDropsTheBanner()
    {
        var prefs = Launch.Prefs("Tutorial\t0", "Ruby\t42");
        using (var game = StartRun(prefs, "Level"))
        {
            game.Inside(ApprovePurchases);
            // The three-second wait covers the "Loading store..." phase before the pack buttons
            // can be clicked.
            game.Run("click RubiesIcon", "wait 1", "click Yes", "wait 3", "click Buy2000Rubies", "wait 2");
            Assert.Contains("\"Purchase successful...\"", game.Run("show"));
            // The analytics event is found in the game's log output rather than on the screen.
            Assert.Contains("Flurry: Store Purchase {Param=RubiesN}", game.Output);
            game.Run("click Ok", "wait 1", "click BuyRemoveAds", "wait 2", "click Ok", "wait 1", "quit");
            var screen = game.Run("show");
            // 42 rubies plus the 2000 pack gives 2042, and once ads are removed the banner is gone
            // and its Buy button is no longer listed.
            Assert.Contains("rubies 2042,", screen);
            Assert.Contains("ads: none", screen);
            Assert.DoesNotContain("[BuyRemoveAds", screen);
        }
        var saved = File.ReadAllText(prefs);
        Assert.Contains("Ruby\t2042", saved);
        Assert.Contains("AdsShow\t0", saved);
    }

    [Fact]
    public void TestLevelRunsTheTestRoadWithEnemiesAtItsEnds()
    {
        using (var game = StartRun(Launch.Prefs("Tutorial\t0"), "TestLevel"))
        {
            var enemies = 0;
            // There are twenty samples taken one second apart; an enemy in Chase or Idle state on
            // any one of them is enough.
            for (var i = 0; i < 20; i++)
            {
                var screen = game.Run("wait 1", "show");
                Assert.Contains("scene: TestLevel", screen);
                Assert.Contains("block Road,", screen);
                enemies += screen.Contains("(Chase)") || screen.Contains("(Idle)") ? 1 : 0;
            }
            Assert.True(enemies > 0);
            Assert.DoesNotContain("Exception", game.Output);
        }
    }
}
