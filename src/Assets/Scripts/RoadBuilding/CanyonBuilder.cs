/*
 * Builds the endless canyon road as a lazy stream of blocks. BlockFactory repeatedly picks a
 * random segment kind and yields its blocks one at a time. Each segment decorates its blocks with
 * pickups, single enemies, boulders or enemy packs. Filler roads all come from one shared infinite
 * transition enumerator, so successive BuildTransition calls continue the same left/right zigzag.
 * Forks hand one branch to a new MinesBuilder or RiverBuilder and keep the other for the canyon.
 * Once the player passes the controller's zone-change distance, a passage ends the canyon and
 * starts mines in the next zone.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CanyonBuilder : BlockBase.Transition.RoadBuilder<CanyonResources>
{
    /// <summary>
    /// Created once in the constructor and never reset. Every BuildTransition call, from any
    /// segment, advances this same sequence.
    /// </summary>
    private readonly IEnumerator<BlockBase> _transitionFactory;

    public CanyonBuilder(RoadController controller, int zone, BlockBase.Transition transition = null) : 
        base(controller, zone, transition, 150)
    {
        // Areas is indexed by name and the result is cast, so the "Canyon" entry must hold
        // CanyonResources.
        Area = (CanyonResources) Areas["Canyon"];
        // Static event: while subscribed, every player entry into any block triggers Construct on
        // this builder.
        BlockBase.Enter += BlockBaseOnEnter;
        _transitionFactory = BuildTransitionFactory().GetEnumerator();
    }

    public override void Dispose(bool keepThePath = false)
    {
        base.Dispose(keepThePath);
        BlockBase.Enter -= BlockBaseOnEnter;
        // Removing a handler that was never added is a no-op in C#, so this is harmless when no
        // passage was reached.
        BlockBase.Enter -= OnPassageBlockEnter;
    }

    private void BlockBaseOnEnter(BlockBase blockBase, Mobility mobility)
    {
        if (mobility is Player)
        {
            Construct();
        }
    }

    protected override IEnumerable<BlockBase> BlockFactory()
    {
        // The stream always opens with one filler block before any segment.
        yield return BuildTransition();
        while (true)
        {
            // Each value from 1 to 5 picks one segment kind, and all of that segment's blocks are
            // yielded before the next pick.
            switch (NGUITools.RandomRange(1, 5))
            {
                case 1:
                    foreach (var block in BuildSharpTurn())
                    {
                        yield return block;   
                    }
                    break;
                case 2:
                    foreach (var block in BuildHill())
                    {
                        yield return block;   
                    }
                    break;
                case 3:
                    foreach (var block in BuildObstacles())
                    {
                        yield return block;   
                    }
                    break;
                case 4:
                    foreach (var block in BuildFork())
                    {
                        yield return block;   
                    }
                    break;
                case 5:
                    foreach (var block in BuildCrossRoad())
                    {
                        yield return block;   
                    }
                    break;
            }
            // Checked only between segments, so a segment in progress always finishes before the
            // passage.
            if (Player.Distance > Controller.ChangeZoneDistance)
            {
                var passage = Passage.BuildPassage(Common, Area);
                var nextZone = passage.Transfer;
                // Subscribed before the passage is yielded so its first player entry is caught.
                BlockBase.Enter += OnPassageBlockEnter;
                yield return passage;
                // Runs only when the consumer asks for the block after the passage. The zone
                // wraps, so zone 4 is followed by zone 0. The yield break then ends this builder's
                // stream.
                new MinesBuilder(Controller, Zone == 4 ? 0 : Zone+1, nextZone);
                yield break;
            }
        }
    }

    private void OnPassageBlockEnter(BlockBase blockBase, Mobility mobility)
    {
        // Ignores blocks from other builders, non-passage blocks and any mobility other than the
        // player.
        if (blockBase.Builder != this || !(blockBase is Passage) || mobility != Player)
        {
            return;
        }
        // One-shot handler: it unsubscribes on the first matching entry.
        BlockBase.Enter -= OnPassageBlockEnter;
        Debug.Log("change texture pack, current index "+Zone);
        // Moves the next zone change ZoneChangeDistance ahead of where the player is now, so
        // BlockFactory's check is not met again right away.
        Controller.ChangeZoneDistance = Player.Distance + OptionsStorage.ZoneChangeDistance;
    }

    private IEnumerable<BlockBase> BuildCrossRoad()
    {
        // Only CrossroadFork prefabs are drawn here, so the casts below always succeed.
        var fork = Fork.BuildFork<Fork>(Area.Forks.OfType<CrossroadFork>().GetRandomItem(), Common, Area);
        BlockBase.Transition toCanyon;
        BlockBase.Transition toMines;
        // A LeftFork sends the mines branch out of its left exit and keeps the canyon on the
        // right; every other crossroad does the opposite.
        if (fork is LeftFork)
        {
            toCanyon = ((CrossroadFork) fork).RightTransition;
            toMines = ((CrossroadFork) fork).LeftTransition;
        }
        else
        {
            toCanyon = ((CrossroadFork) fork).LeftTransition;
            toMines = ((CrossroadFork) fork).RightTransition;
        }
        yield return fork;
        // The mines builder is created only after the fork block has been consumed.
        new MinesBuilder(Controller, Zone, toMines);
        // Switches _last to the canyon-side exit before the exit road is built.
        _last = toCanyon;
        var exitRoad = BuildTransition();
        BuildEnemyPack(exitRoad);
        BuildPickup(exitRoad);
        yield return exitRoad;
    }

    private IEnumerable<BlockBase> BuildObstacles()
    {
        // One to three obstacle blocks, each followed by a filler block.
        var obstacles = NGUITools.RandomRange(1, 3);
        for (int j = 0; j < obstacles; j++)
        {
            yield return ObstacleBlock.BuildObstacle(Common, Area);
            var simpleBlock = BuildTransition();
            // The filler block gets a pickup 75% of the time, and a single enemy 50% of the time
            // outside post-tutorial runs.
            if (UnityEngine.Random.value < 0.75f)
            {
                BuildPickup(simpleBlock);
            }
            if (UnityEngine.Random.value < 0.5f && !Game.IsPostTutorialRun)
            {
                BuildEnemy(simpleBlock, true);
            }
            yield return simpleBlock;
        }
    }

    private IEnumerable<BlockBase> BuildSharpTurn()
    {
        // Chooses left or right with equal odds, then repeats one prefab so the whole segment
        // bends one way.
        var prefab = (UnityEngine.Random.value < 0.5f ? Area.Turns.Where(t => t is LeftTurn) : Area.Turns.Where(t => t is RightTurn)).GetRandomItem();
        var blocksCount = NGUITools.RandomRange(1, 3);
        for (int j = 0; j < blocksCount; j++)
        {
            var newBlock = BlockBase.BuildBlock(prefab, Common, Area);
            if (UnityEngine.Random.value < 0.75f)
            {
                BuildPickup(newBlock);
            }
            if (UnityEngine.Random.value < 0.5f && !Game.IsPostTutorialRun)
            {
                BuildEnemy(newBlock, true);
            }
            // Places the boulder on the second-to-last block. With a single block, j is never -1,
            // so no boulder is placed.
            if (UnityEngine.Random.value < 0.5f && j == blocksCount - 2)
            {
                Boulder.BuildBoulder(Area, 60).SetBlock(newBlock);
            }
            // Only the final block of the turn carries the enemy pack.
            if (j == blocksCount - 1)
            {
                BuildEnemyPack(newBlock);
            }
            yield return newBlock;
        }
    }

    /// <summary>
    /// Up turn, filler with pickup, down turn, then two fillers with an enemy pack on the last one.
    /// Rubies appear on the slopes 75% of the time.
    /// </summary>
    private IEnumerable<BlockBase> BuildHill()
    {
        BlockBase lastBlock = null;

        // rise
        foreach (var block in BuildHillRise())
        {
            if (UnityEngine.Random.value < 0.75f)
            {
                BuildRubies(block);
            }
            if (UnityEngine.Random.value < 0.5f && !Game.IsPostTutorialRun)
            {
                BuildEnemy(block, true);
            }
            yield return block;
        }

        lastBlock = BuildTransition();
        BuildPickup(lastBlock);
        yield return lastBlock;

        // desc
        foreach (var block in BuildHillDescent())
        {
            if (UnityEngine.Random.value < 0.75f)
            {
                BuildRubies(block);
            }
            yield return block;
        }

        yield return BuildTransition();
        lastBlock = BuildTransition();
        BuildEnemyPack(lastBlock);
        yield return lastBlock;
    }

    private IEnumerable<BlockBase> BuildHillRise()
    {
        yield return Turn.BuildTurn<UpTurn>(Common, Area);
    }

    private IEnumerable<BlockBase> BuildHillDescent()
    {
        yield return Turn.BuildTurn<DownTurn>(Common, Area);
    }

    /// <summary>
    /// Unlike BuildCrossRoad, this can draw any fork. A pit fork sends its bottom exit to mines and
    /// keeps the top; any other non-crossroad fork is treated as a river fork, with the river going
    /// to a RiverBuilder and the canyon continuing along the coast.
    /// </summary>
    protected IEnumerable<BlockBase> BuildFork()
    {
        var fork = Fork.BuildFork<Fork>(Area.Forks.GetRandomItem(), Common, Area);
        if (fork is CrossroadFork)
        {
            BlockBase.Transition toCanyon;
            BlockBase.Transition toMines;
            if (fork is LeftFork)
            {
                toCanyon = ((CrossroadFork) fork).RightTransition;
                toMines = ((CrossroadFork) fork).LeftTransition;
            }
            else
            {
                toCanyon = ((CrossroadFork) fork).LeftTransition;
                toMines = ((CrossroadFork) fork).RightTransition;
            }
            yield return fork;
            new MinesBuilder(Controller, Zone, toMines);
            _last = toCanyon;
            var exitRoad = BuildTransition();
            BuildEnemyPack(exitRoad);
            BuildPickup(exitRoad);
            yield return exitRoad;
        }
        else if (fork is PitFork)
        {
            yield return fork;
            new MinesBuilder(Controller, Zone, ((PitFork)fork).BottomTransition);
            _last = ((PitFork)fork).TopTransition;
            yield return BuildTransition();
        }
        else
        {
            yield return fork;
            new RiverBuilder(Controller, Zone, ((RiverFork)fork).RiverTransition);
            _last = ((RiverFork)fork).CoastTransition;
            yield return BuildTransition();
        }
    }

    private void BuildEnemyPack(BlockBase block)
    {
        if (Game.IsPostTutorialRun)
        {
            return;
        }
        // Pack size grows with distance. For example, Game.Distance 10000 with EnemyMultiplier 10
        // gives a multiplier of 100, so min=2 and max=6 before the caps.
        var multiplier = Game.Distance/1000f*OptionsStorage.EnemyMultiplier;
        var min = Mathf.RoundToInt(1 + 0.01f*multiplier);
        var max = Mathf.RoundToInt(3 + 0.03f*multiplier);
        if (max > OptionsStorage.MaxEnemiesCanyon)
        {
            max = OptionsStorage.MaxEnemiesCanyon;
        }
        // The caps apply in order: the option limit, then 4 without the grenade launcher, then 2
        // without the shotgun. A player without a shotgun therefore gets a max of 2 whatever else
        // they hold.
        if (!Player.Instance.Weapons.OfType<GrenadeLauncherRGP40>().Any() && max > 4)
        {
            max = 4;
        }
        if (!Player.Instance.Weapons.OfType<Shotgun>().Any() && max > 2)
        {
            max = 2;
        }
        var count = NGUITools.RandomRange(min, max);
        var bats = 0;
        for (int i = 0; i < count; i++)
        {
            var enemy = Enemy.BuildEnemy<People>(Area);
            if (enemy is Bat)
            {
                // The third and later bats are disposed and the slot is rolled again (i--), so a
                // pack holds at most two bats.
                if ((++bats)>2)
                {
                    enemy.Dispose();
                    i--;
                    continue;
                }
            }
            enemy.SetBlock(block);
            enemy.Idle();
        }
    }

    /// <summary>
    /// The underlying sequence is infinite, so MoveNext always yields a new block.
    /// </summary>
    public BlockBase BuildTransition()
    {
        _transitionFactory.MoveNext();
        return _transitionFactory.Current;
    }

    /// <summary>
    /// Alternates a run of 2–4 copies of one random left turn with a run of 2–4 copies of one
    /// random right turn, forever.
    /// </summary>
    public IEnumerable<BlockBase> BuildTransitionFactory() {
        while (true)
        {
            Turn turn = Area.Turns.OfType<LeftTurn>().GetRandomItem();
            var turns = NGUITools.RandomRange(2, 4);
            for (int i = 0; i < turns; i++)
            {
                yield return BlockBase.BuildBlock(turn, Common, Area);
            }
            turn = Area.Turns.OfType<RightTurn>().GetRandomItem();
            turns = NGUITools.RandomRange(2, 4);
            for (int i = 0; i < turns; i++)
            {
                yield return BlockBase.BuildBlock(turn, Common, Area);
            }
        }
    }

    private void BuildRubies(BlockBase block)
    {
        var rubies = PickUp.BuildPickUp<Ruby>(Common, block.GetPickUpCount());
        var coordinates = block.GetPickUpPositions(PickUp.FloatingHeight, UnityEngine.Random.Range(-1f, 1f));
        // Only rubies get their line reshaped into an arch or sway; other pickups keep the block's
        // default positions.
        ModifyPickupPositions(coordinates);
        PickUp.SetBlockForSequence(block, rubies, coordinates);
    }

    private void BuildPickup(BlockBase block)
    {
        // Aid kits (kind 1) can appear only when health is 30 or less.
        var minKind = Player.Instance.Health <= 30 ? 1 : 2;
        // Kind 5 is allowed past the grenade distance or when the launcher is owned; otherwise
        // kind 4 is allowed past the shotgun distance or when the shotgun is owned; otherwise the
        // cap is 3.
        var maxKind = Player.Instance.Distance > OptionsStorage.GrenadeDistanceAvailability || Player.Instance.Weapons.OfType<GrenadeLauncherRGP40>().Any() ? 5 :
            (Player.Instance.Distance > OptionsStorage.ShotgunDistanceAvailability || Player.Instance.Weapons.OfType<Shotgun>().Any() ? 4 : 3);
        switch (NGUITools.RandomRange(minKind, maxKind))
        {
            case 1:
                var firstAid = PickUp.BuildPickUp<AidKit>(Common, 1).Single();
                firstAid.SetBlock(block);
                break;
            case 2:
                BuildRubies(block);
                break;
            case 3:
                var shellsH = PickUp.BuildPickUp<HandgunPickup>(Common, block.GetPickUpCount());
                var coordinatesH = block.GetPickUpPositions(PickUp.FloatingHeight, UnityEngine.Random.Range(-1f, 1f));
                PickUp.SetBlockForSequence(block, shellsH, coordinatesH);
                break;
            case 4:
                // Shotgun shells need GetPickedWeapon to report Handgun; otherwise kind 4 falls
                // back to handgun shells.
                if (OptionsStorage.GetPickedWeapon(Common.PickUps.Handgun))
                {
                    var shellsS = PickUp.BuildPickUp<ShotgunPickup>(Common, block.GetPickUpCount());
                    var coordinatesS = block.GetPickUpPositions(PickUp.FloatingHeight, UnityEngine.Random.Range(-1f, 1f));
                    PickUp.SetBlockForSequence(block, shellsS, coordinatesS);
                }
                else
                {
                    goto case 3;
                }
                break;
            case 5:
                // Grenade shells need GetPickedWeapon to report Shotgun; otherwise kind 5 falls
                // back to kind 4, which may fall further to kind 3.
                if (OptionsStorage.GetPickedWeapon(Common.PickUps.Shotgun))
                {
                    var shellsG = PickUp.BuildPickUp<GrenadeLauncherRGP40Pickup>(Common, block.GetPickUpCount());
                    var coordinatesG = block.GetPickUpPositions(PickUp.FloatingHeight, UnityEngine.Random.Range(-1f, 1f));
                    PickUp.SetBlockForSequence(block, shellsG, coordinatesG);
                }
                else
                {
                    goto case 4;
                }
                break;
        }
    }

    /// <summary>
    /// Edits the list in place. With 7 or more points the odds are 40% arch, 20% sideways sway and
    /// 40% no change; with fewer points they are 60% sway and 40% no change.
    /// </summary>
    public static void ModifyPickupPositions(IList<Vector3> coordinates) {
        var rnd = UnityEngine.Random.value;
        if (rnd < 0.4f  && coordinates.Count >= 7) {
            // Centers a 7-point arch. With 20 points, start=6, so indices 6–12 rise. Phase k gives
            // 2.5·sin(2πk/14+π/14), which peaks at 2.5 for k=3 and is symmetric, at about 0.56,
            // for k=0 and k=6.
            var start = (coordinates.Count - 7)/2;
            for (int i = 0; i < coordinates.Count; i++) {
                if (i >= start && i < start + 7) {
                    coordinates[i] = coordinates[i] + new Vector3(0, Mathf.Sin(6.283185f / 14f * (i - start) + 6.283185f / 28f) * 2.5f);
                }
            }
        } else if (rnd < 0.6f) {
            // One full sine period across the whole list, shifting x by up to 1 either way.
            var angle = 2*Mathf.PI / coordinates.Count;
            for (int i = 0; i < coordinates.Count; i++)
            {
                coordinates[i] = coordinates[i] + new Vector3(Mathf.Sin(angle * i), 0, 0);
            }
        }
    }
}
