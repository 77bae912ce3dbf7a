/*
 * Checks rules of a running level that the screen alone doesn't show: health limits and death,
 * weapons falling back when empty, pickups, loot after kills, werewolf attack timing, a trigger
 * while paused, zone changes at passages and builders of forks off the player's way. Each fact
 * starts a seeded Level launch through LevelPlay.Start and hands a private static method to
 * Launch.Inside, which runs it in that launch's load context, so Player.Instance, Engine and the
 * rest are that launch's own. There the method calls game objects directly and advances play with
 * Engine.Step; some facts also send host commands before or after.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules the Level scene's play rests on, checked by direct calls inside a launch (game.Inside) on a running level.
public class LevelRulesTests : LevelPlay
{
    /// <summary>
    /// Filled by RunThroughZones from BlockBase.Enter, one entry per block the player enters: Key
    /// is true for a Passage, Value is the block's ZoneTexture at entry. Inside loads this class
    /// into the launch's own context, so these lists belong to that launch's copy.
    /// </summary>
    private static readonly List<KeyValuePair<bool, int>> Entered = new List<KeyValuePair<bool, int>>();
    /// <summary>
    /// The player's Distance at each entry of Entered, index for index.
    /// </summary>
    private static readonly List<float> Distances = new List<float>();

    [Fact]
    public void HealthFallsByEachHitToZeroThenThePlayerDiesAndTheGameIsOver()
    {
        using (var game = Start(5, "Tutorial\t0"))
        {
            // HitToDeath leaves health at 0; a second of play then lets the game over screen come
            // up.
            game.Inside(HitToDeath);
            game.Run("wait 1");
            See(game, "\"Game over\"", "health 0, ", "(dead)");
        }
    }

    [Fact]
    public void AnEmptyWeaponFallsBackToTheMostPowerfulWithRoundsAndReloadTakesWhatIsLeft()
    {
        // The Shotgun holds 1 loaded and none spare, the Handgun's 11 rounds show as 8 loaded and
        // 3 spare (magazine:spare), and the launch starts with the Shotgun in hand.
        using (var game = Start(5, "Tutorial\t0", "Picked_Handgun\t1", "RoundCount_Handgun\t11", "Picked_Shotgun\t1", "RoundCount_Shotgun\t1"))
        {
            See(game, "weapon Shotgun 1:0");
            // With its one shell spent the Shotgun gives way to the Handgun, and clicking the
            // empty Shotgun's button afterwards leaves the Handgun in hand.
            game.Inside(Fire);
            game.Run("wait 1");
            See(game, "weapon Handgun 8:3");
            game.Run("click ShotgunBtn", "wait 1");
            See(game, "weapon Handgun 8:3");
            // Five shots leave 3 loaded and the reload can move only the 3 spare, giving 6:0; the
            // next round leaves 1:0, one more shot empties the Handgun and only the Machete is
            // left.
            game.Inside(FireFiveAndReload);
            See(game, "weapon Handgun 6:0");
            game.Inside(FireFiveAndReload);
            game.Inside(Fire);
            game.Run("wait 1");
            See(game, "weapon Machete");
        }
    }

    [Fact]
    public void AnAidKitHealsTenUpToFullHealthAndPickupsAddRubiesAndRoundsOfOwnedWeapons()
    {
        // The Handgun starts with 8 rounds in all, the count the ammo pickup adds to.
        using (var game = Start(5, "Tutorial\t0", "Picked_Handgun\t1", "RoundCount_Handgun\t8"))
        {
            game.Inside(CollectPickups);
        }
    }

    [Fact]
    public void ALootPickupFollowsOneToThreeKillsFromAfarAndNoneFromClose()
    {
        using (var game = Start(1, "Tutorial\t0"))
        {
            game.Inside(KillFarAndNear);
        }
    }

    [Fact]
    public void AWerewolfStrikesWithTheAttackItWasGiven()
    {
        using (var game = Start(1, "Tutorial\t0"))
        {
            game.Inside(WerewolvesAttack);
        }
    }

    [Fact]
    public void AJumpClearsAThresholdAndAPausedPlayerIsNotTripped()
    {
        using (var game = Start(11, "Tutorial\t0"))
        {
            // Jumping the threshold must cost no health; then, with the game paused, touching a
            // threshold's trigger must not cost any either.
            PassObstacle(game, "Threshold", "swipe up", 0, "Jump");
            game.Run("click Pause", "wait 1");
            game.Inside(EnterThresholdPaused);
        }
    }

    [Fact]
    public void PassagesChangeTheZoneOnlyAfterTheZoneChangeDistance()
    {
        // With ZoneChangeDistance at 150, RunThroughZones expects the first passage to come after
        // 150 m.
        using (var game = Start(3, "Tutorial\t0", "ZoneChangeDistance\t150", "Picked_Handgun\t1"))
        {
            game.Inside(RunThroughZones);
        }
    }

    [Fact]
    public void ABuilderForAForkOffThePlayersWayEndsWhenHeEntersAnotherBlock()
    {
        using (var game = Start(1, "Tutorial\t0"))
        {
            game.Inside(LeaveForksBehind);
        }
    }

    private static void HitToDeath()
    {
        var player = Player.Instance;
        Constants.IsGodMode = true;
        // In god mode a hit costs nothing.
        player.HealthDecrease();
        Assert.Equal(100, player.Health);
        Constants.IsGodMode = false;
        player.HealthDecrease();
        // A hit with no amount takes 10: 100 - 10 - 35 = 55.
        player.HealthDecrease(35);
        Assert.Equal(55, player.Health);
        // Healing is capped at 100: 55 + 60 gives 100, not 115.
        player.HealthIncrease(60);
        Assert.Equal(100, player.Health);
        player.HealthDecrease(95);
        Assert.False(player.IsDied);
        // At 5 health the player still lives; this default hit of 10 stops at 0 rather than -5 and
        // kills him, and any later hit leaves 0.
        player.HealthDecrease();
        Assert.Equal(0, player.Health);
        Assert.True(player.IsDied);
        player.HealthDecrease();
        Assert.Equal(0, player.Health);
    }

    private static void Fire()
    {
        // The screen point (400, 420) is also where the LevelTests taps aim their shots.
        Player.Instance.Weapon.UseWeapon(new Vector2(400, 420));
    }

    private static void FireFiveAndReload()
    {
        for (var i = 0; i < 5; i++)
        {
            Fire();
        }
        // The caller reads the magazine right after this, with no frame stepped in between.
        Player.Instance.Reload();
    }

    private static void CollectPickups()
    {
        var player = Player.Instance;
        var pickUps = CommonResources.Instance.PickUps;
        Collect(pickUps.FirstAid);
        Assert.Equal(100, player.Health);
        player.HealthDecrease(25);
        // A kit heals 10: 75 + 10 = 85.
        Collect(pickUps.FirstAid);
        Assert.Equal(85, player.Health);
        Collect(pickUps.FirstAid);
        // 95, then 100 rather than 105.
        Collect(pickUps.FirstAid);
        Assert.Equal(100, player.Health);

        var rubies = player.Ruby;
        Collect(pickUps.Ruby);
        Assert.Equal(rubies + pickUps.Ruby.Value, player.Ruby);
        // The new rubies total is already stored in OptionsStorage.
        Assert.Equal(player.Ruby, OptionsStorage.Ruby);

        var handgun = player.Weapons.Get<Handgun>();
        Assert.Equal(8, handgun.Magazine + handgun.Rounds);
        Collect(pickUps.HandgunBullet);
        // Ammo for an owned weapon goes into its rounds and into its saved count at once.
        Assert.Equal(8 + pickUps.HandgunBullet.Value, handgun.Magazine + handgun.Rounds);
        Assert.Equal(8 + pickUps.HandgunBullet.Value, OptionsStorage.GetRounds("Handgun", 0));
        // Ammo for a weapon the player lacks doesn't give him that weapon.
        Collect(pickUps.ShotgunBullet);
        Assert.False(player.Weapons.Has<Shotgun>());
    }

    // Puts a pickup where the player runs and lets him touch it (then runs a frame more: the pooled pickup must be out
    // of touch before it is put back, or the physics stand-in would take it for the same touch).
    private static void Collect(PickUp prefab)
    {
        var player = Player.Instance;
        var pickUp = PickUp.BuildPickUp(prefab);
        // The point one unit above the player, turned into the block's local space as SetBlock
        // takes it.
        pickUp.SetBlock(player.Block, player.Block.transform.InverseTransformPoint(player.transform.position + Vector3.up));
        // At most three frames; the pickup is disabled once touched.
        for (var i = 0; i < 3 && pickUp.Enabled; i++)
        {
            Engine.Step(Host.FrameTime);
        }
        Assert.False(pickUp.Enabled, prefab.name + " was not picked up");
        Engine.Step(Host.FrameTime);
    }

    private static void KillFarAndNear()
    {
        var canyon = ((RoadController)Object.FindObjectOfType(typeof(RoadController))).ResourcesDict["Canyon"];
        var loots = new List<int>();
        // Each round kills one monster 12 m ahead, noting the kill's number when loot dropped, and
        // one 3 m ahead, which must never drop loot.
        for (var kill = 1; kill <= 12; kill++)
        {
            if (Kill(canyon, 12f))
            {
                loots.Add(kill);
            }
            Assert.False(Kill(canyon, 3f), "a kill from close dropped loot");
        }
        // Loot must come on the 2nd to 4th far kill, then every 2 to 4 far kills, with at most 3
        // lootless far kills at the end: drops at 3, 6, 8 and 11 pass (gaps 3, 2, 3; 12 - 11 = 1).
        Assert.InRange(loots[0], 2, 4);
        for (var i = 1; i < loots.Count; i++)
        {
            Assert.InRange(loots[i] - loots[i - 1], 2, 4);
        }
        Assert.InRange(12 - loots.Last(), 0, 3);
    }

    // Each werewolf plays the attack it picked when it was made, so its hit comes at that attack's time.
    private static void WerewolvesAttack()
    {
        var canyon = ((RoadController)Object.FindObjectOfType(typeof(RoadController))).ResourcesDict["Canyon"];
        // Six werewolves, each with the attack it chose when built.
        for (var i = 0; i < 6; i++)
        {
            var model = Enemy.BuildEnemy<Werewolf>(canyon).GetComponentInChildren<WerewolfModelController>();
            model.Attack();
            var third = model.animation["Attack3"];
            // With the Attack3 state enabled the hit comes 15 frames into the clip, otherwise 8;
            // at a frameRate of 30 that is 0.5 s or about 0.267 s, compared to 3 decimal places.
            Assert.Equal((third.enabled ? 15 : 8) / third.clip.frameRate, model.GetAttackAnimationLenght(), 3);
        }
    }

    // Kills a new monster standing the given distance ahead of the player; true when a pickup was left behind.
    private static bool Kill(LevelResources level, float distance)
    {
        var player = Player.Instance;
        var enemy = Enemy.BuildEnemy<Pedestrian>(level);
        enemy.SetBlock(player.Block);
        // In the player's block, the given distance along his facing.
        enemy.transform.position = player.transform.position + player.transform.forward * distance;
        // The pickups present before the death, so that only new ones count as loot.
        var before = Object.FindObjectsOfType(typeof(PickUp));
        enemy.Die(player.Weapon);
        var loot = Object.FindObjectsOfType(typeof(PickUp)).Except(before).Cast<PickUp>().ToList();
        Assert.True(loot.All(p => p is Ruby), "without firearms and with health over 30 the loot is a ruby");
        return loot.Count > 0;
    }

    // A pit's and a river's builder, made for forks that don't lie on the player's way, end as he enters his next
    // block: a fork put back in the pool and handed out again must not keep the old builder.
    private static void LeaveForksBehind()
    {
        var controller = (RoadController)Object.FindObjectOfType(typeof(RoadController));
        var canyon = controller.ResourcesDict["Canyon"];
        var pit = Fork.BuildFork<PitFork>(canyon.Forks.OfType<PitFork>().First(), controller.Common, canyon);
        var river = Fork.BuildFork<RiverFork>(canyon.Forks.OfType<RiverFork>().First(), controller.Common, canyon);
        // Far below the road, so that neither fork lies on the player's way.
        pit.transform.position = river.transform.position = Vector3.down * 1000f;
        // One builder for the pit's bottom transition and one for the river's transition, both on
        // the two forks just made.
        var builders = new BlockBase.Transition.RoadBuilderBase[] { new MinesBuilder(controller, 0, pit.BottomTransition), new RiverBuilder(controller, 0, river.RiverTransition) };
        var block = Player.Instance.Block;
        // Steps frames, with no limit, until the player stands in another block.
        while (Player.Instance.Block == block)
        {
            Engine.Step(Host.FrameTime);
        }
        Assert.Empty(controller.Builders.Intersect(builders));
        Assert.Empty(Engine.Errors);
    }

    private static void EnterThresholdPaused()
    {
        var health = Player.Instance.Health;
        // Calls the trigger's handler directly while paused; the health must be the same
        // afterwards.
        Enter(Object.FindObjectsOfType(typeof(Threshold)).Cast<Threshold>().First());
        Assert.Equal(health, Player.Instance.Health);
    }

    // The player's body touches the threshold's trigger.
    private static void Enter(Threshold threshold)
    {
        // The collider on the player's Body child is what the trigger receives.
        var body = Player.Instance.transform.Find("Body").GetComponent<Collider>();
        var dispatcher = threshold.transform.FindChildRecursively("ThresholdTrigger").GetComponent<TriggerDispatcher>();
        // OnTriggerEnter is non-public, so it is reached through reflection, passing the body as
        // the touching collider.
        typeof(TriggerDispatcher).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dispatcher, new object[] { body });
    }

    // Records the blocks the player enters (kind and zone as built: blocks are pooled and built again later).
    private static void RunThroughZones()
    {
        // God mode keeps the player alive for the whole 1500 m.
        Constants.IsGodMode = true;
        BlockBase last = null;
        // Enter may fire again for the same block; last keeps one entry per block the player
        // enters, and other movers' entries are ignored.
        BlockBase.Enter += (block, mobility) =>
            {
                if (mobility is Player && block != last)
                {
                    last = block;
                    Entered.Add(new KeyValuePair<bool, int>(block is Passage, block.ZoneTexture));
                    Distances.Add(Player.Instance.Distance);
                }
            };
        // At most 6000 frames, stopping once 1500 m are run.
        for (var i = 0; i < 30 * 200 && Player.Instance.Distance < 1500; i++)
        {
            Engine.Step(Host.FrameTime);
        }
        var passages = 0;
        // Each block keeps the zone of the block before it unless that one was a passage, after
        // which the zone moves on by one of five and wraps: a passage in zone 4 leads to zone 0.
        for (var i = 1; i < Entered.Count; i++)
        {
            var zone = Entered[i - 1].Value;
            if (Entered[i - 1].Key)
            {
                passages++;
                zone = (zone + 1) % 5;
            }
            Assert.Equal(zone, Entered[i].Value);
        }
        Assert.True(passages >= 3, passages + " passages in 1500 m");
        // The first passage entered lies beyond the 150 m of ZoneChangeDistance; the check on at
        // least 3 passages comes first, so FindIndex finds one.
        Assert.True(Distances[Entered.FindIndex(b => b.Key)] > 150f);
        Assert.Empty(Engine.Errors);
    }
}
