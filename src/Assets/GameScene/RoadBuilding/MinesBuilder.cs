/*
 * Builds the mines stretch of road as a lazily enumerated sequence of blocks. When started from a
 * pit fork, the builder waits until the player reaches the fork's pit place before calling
 * Construct, and disposes itself if the player enters a block outside its path first; otherwise it
 * calls Construct whenever the player enters any block. BlockFactory yields caves carrying pickups
 * and enemy packs, then either a passage that hands off to a CanyonBuilder for the next zone, or a
 * crossroad whose other branch goes to a new CanyonBuilder. The handlers are attached to static
 * BlockBase events, so Dispose detaches every one of them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MinesBuilder : BlockBase.Transition.RoadBuilder<MinesResources>
{
    /// <summary>
    /// Place of the pit fork that the player must reach before this builder commits to its path;
    /// cleared on Dispose.
    /// </summary>
    private Place _pitPlace;
    private int _caveRubiesCount;

    public MinesBuilder(RoadController controller, int zone, BlockBase.Transition transition = null)
        : base(controller, zone, transition, 110)
    {
        Area = (MinesResources)Areas["Mines"];
        if (transition != null)
        {
            // The as-cast gives null for any transition that is not a PitFork, which selects the
            // plain enter-driven mode below.
            PitFork fork = transition.Current as PitFork;
            if (fork != null)
            {
                _pitPlace = fork.PitPlace;
                // Two handlers run until the player commits: PlaceChanged watches for the pit
                // place, and the enter check drops the builder if the player goes elsewhere.
                BlockBase.PlaceChanged += BlockBaseOnPlaceChanged;
                BlockBase.Enter += BlockBaseOnEnterCheckDispose;
            }
            else
            {
                BlockBase.Enter += BlockBaseOnEnter;
            }
        }
    }

    private void BlockBaseOnPlaceChanged(BlockBase blockBase, Place place, Mobility mob)
    {
        if (_disposed)
        {
            throw new System.InvalidOperationException("Builder " + this + "disposed but used");
        }
        // Only the player reaching the pit place commits the builder; other mobilities passing
        // through it are ignored.
        if (_pitPlace == place && mob == Player)
        {
            Construct();
            // Once committed, the place watch and the disposal check are swapped for the plain
            // enter handler, so later player entries keep calling Construct.
            BlockBase.PlaceChanged -= BlockBaseOnPlaceChanged;
            BlockBase.Enter -= BlockBaseOnEnterCheckDispose;
            BlockBase.Enter += BlockBaseOnEnter;
        }
    }

    /// <summary>
    /// Detaches all four handlers after base disposal; removing a handler that is not attached
    /// leaves a C# event unchanged, so the order of modes does not matter here.
    /// </summary>
    public override void Dispose(bool keepThePath = false)
    {
        base.Dispose(keepThePath);
        BlockBase.Enter -= BlockBaseOnEnter;
        BlockBase.Enter -= BlockBaseOnEnterCheckDispose;
        BlockBase.PlaceChanged -= BlockBaseOnPlaceChanged;
        BlockBase.Enter -= OnPassageBlockEnter;
        _pitPlace = null;
    }

    private void BlockBaseOnEnterCheckDispose(BlockBase blockBase, Mobility mobility)
    {
        // Disposes when the current block of _last is disabled, or when the player enters a block
        // that is not in the chain walked from that block back to the first.
        if (!_last.Current.Enabled || (mobility == Player && !_last.Current.IterateToFirst().Contains(blockBase)))
        {
            Dispose(true);
        }
    }

    private void BlockBaseOnEnter(BlockBase blockBase, Mobility mobility)
    {
        if (_disposed)
        {
            throw new System.InvalidOperationException("Builder " + this + "disposed but used");
        }
        if (mobility is Player)
        {
            Construct();
        }
    }

    protected override IEnumerable<BlockBase> BlockFactory()
    {
        while (true)
        {
            // Post-tutorial runs always use 2 caves; otherwise Unity's integer Random.Range
            // excludes its upper bound, giving 4 to 7 caves per round.
            int caves = Game.IsPostTutorialRun ? 2 : Random.Range(4, 8);
            for (int i = 0; i < caves; i++)
            {
                var cave = Cave.BuildCave(Common, Area);
                // The first cave of each round gets no enemies, so every round opens with an empty
                // cave.
                if (i > 0)
                {
                    BuildEnemyPack(cave);
                }
                BuildPickup(cave);
                yield return cave;
            }

            // Once the player has passed the zone change distance, this round ends with a passage
            // instead of a crossroad.
            if (Player.Distance > Controller.ChangeZoneDistance)
            {
                var passage = Passage.BuildPassage(Common, Area);
                // Subscribed before the passage is yielded, so that the player entering it moves
                // the next zone change further ahead.
                BlockBase.Enter += OnPassageBlockEnter;
                var nextZone = passage.Transfer;
                yield return passage;
                // Runs only when enumeration resumes after the passage; the zone advances by one
                // and wraps from 4 back to 0, e.g. zone 2 gives 3 and zone 4 gives 0.
                new CanyonBuilder(Controller, Zone == 4 ? 0 : Zone + 1, nextZone);
                // Ends this builder's sequence; further road comes from the canyon builder just
                // created.
                yield break;
            }

            var crossRoad = Fork.BuildFork<CrossroadFork>(Area.Forks.GetRandomItem(), Common, Area);
            BlockBase.Transition toCanyon;
            BlockBase.Transition toMines;
            // A LeftFork sends its left branch to the canyon and keeps the mines on the right; any
            // other crossroad is mirrored.
            if (crossRoad is LeftFork)
            {
                toCanyon = crossRoad.LeftTransition;
                toMines = crossRoad.RightTransition;
            }
            else
            {
                toCanyon = crossRoad.RightTransition;
                toMines = crossRoad.LeftTransition;
            }
            // The canyon builder for the other branch is created before the crossroad block itself
            // is yielded.
            new CanyonBuilder(Controller, Zone, toCanyon);
            yield return crossRoad;

            // Records the mines branch as this builder's continuation, which the disposal check
            // walks back from.
            _last = toMines;
            BlockBase exitRoad = Cave.BuildCave(Common, Area);
            BuildPickup(exitRoad);
            yield return exitRoad;
        }
    }

    private void OnPassageBlockEnter(BlockBase blockBase, Mobility mobility)
    {
        // Reacts only to the player entering a passage built by this builder; other blocks,
        // builders and mobilities are skipped.
        if (blockBase.Builder != this || !(blockBase is Passage) || mobility != Player)
        {
            return;
        }
        // Detached on the first match so the zone change distance is moved only once per passage.
        BlockBase.Enter -= OnPassageBlockEnter;
        Debug.Log("change texture pack, current index " + Zone);
        // E.g. at distance 3000 with a zone change distance option of 2000, the next zone change
        // happens at 5000.
        Controller.ChangeZoneDistance = Player.Distance + OptionsStorage.ZoneChangeDistance;
    }

    private void BuildRubies(BlockBase block)
    {
        // Rubies fill 80% of the block's pickup slots, truncated: 10 slots give 8 rubies, 7 slots
        // give 5.
        var rubies = PickUp.BuildPickUp<Ruby>(Common, (int)(block.GetPickUpCount() * 0.8f));
        var positions = block.GetPickUpPositions(PickUp.FloatingHeight, Random.Range(-1f, 1f));
        ModifyPickupPositions(positions);
        PickUp.SetBlockForSequence(block, rubies, positions);
    }

    private void BuildPickup(BlockBase block)
    {
        // Half the time the block gets rubies outright; the other half draws a kind from 1 to 5
        // below.
        if (Random.value < 0.5f)
        {
            BuildRubies(block);
            return;
        }

        // Kind 1 (aid kit) is reachable only at 30 health or less; otherwise the draw starts at
        // rubies.
        int minKind = global::Player.Instance.Health <= 30 ? 1 : 2;
        int maxKind;
        // The upper kind widens with progress: reaching a distance or already owning the weapon
        // unlocks grenade launchers (5), then shotguns (4), with handguns (3) as the floor.
        if (global::Player.Instance.Distance > OptionsStorage.GrenadeDistanceAvailability
            || global::Player.Instance.Weapons.OfType<GrenadeLauncherRGP40>().Any())
        {
            maxKind = 5;
        }
        else if (global::Player.Instance.Distance > OptionsStorage.ShotgunDistanceAvailability
            || global::Player.Instance.Weapons.OfType<Shotgun>().Any())
        {
            maxKind = 4;
        }
        else
        {
            maxKind = 3;
        }

        // NGUITools.RandomRange includes both bounds, so e.g. health 20 and no unlocks draws from
        // 1 to 3.
        int kind = NGUITools.RandomRange(minKind, maxKind);
        // The two checks cascade: kind 5 falls to 4 without the picked shotgun, and then to 3 if
        // the handgun is not picked either.
        if (kind == 5 && !OptionsStorage.GetPickedWeapon(Common.PickUps.Shotgun))
        {
            kind = 4;
        }
        if (kind == 4 && !OptionsStorage.GetPickedWeapon(Common.PickUps.Handgun))
        {
            kind = 3;
        }

        switch (kind)
        {
            case 1:
                // Exactly one aid kit is built; Single throws if BuildPickUp returns any other
                // number.
                var aidKit = PickUp.BuildPickUp<AidKit>(Common, 1).Single();
                aidKit.SetBlock(block);
                break;
            case 2:
                BuildRubies(block);
                break;
            case 3:
                var handguns = PickUp.BuildPickUp<HandgunPickup>(Common, block.GetPickUpCount());
                var handgunPositions = block.GetPickUpPositions(PickUp.FloatingHeight, Random.Range(-1f, 1f));
                PickUp.SetBlockForSequence(block, handguns, handgunPositions);
                break;
            case 4:
                var shotguns = PickUp.BuildPickUp<ShotgunPickup>(Common, block.GetPickUpCount());
                var shotgunPositions = block.GetPickUpPositions(PickUp.FloatingHeight, Random.Range(-1f, 1f));
                PickUp.SetBlockForSequence(block, shotguns, shotgunPositions);
                break;
            case 5:
                var launchers = PickUp.BuildPickUp<GrenadeLauncherRGP40Pickup>(Common, block.GetPickUpCount());
                var launcherPositions = block.GetPickUpPositions(PickUp.FloatingHeight, Random.Range(-1f, 1f));
                PickUp.SetBlockForSequence(block, launchers, launcherPositions);
                break;
        }
    }

    /// <summary>
    /// With a 20% chance, shifts each position sideways along one full sine cycle across the list;
    /// e.g. 4 positions get x offsets of 0, 1, 0 and -1. An empty list runs no iterations.
    /// </summary>
    public static void ModifyPickupPositions(IList<Vector3> coordinates)
    {
        float chance = Random.value;
        if (chance < 0.2f)
        {
            float step = 2 * Mathf.PI / coordinates.Count;
            for (int i = 0; i < coordinates.Count; i++)
            {
                coordinates[i] += new Vector3(Mathf.Sin(step * i), 0f, 0f);
            }
        }
    }

    /// <summary>
    /// Spawns the enemies into the block through BuildEnemy; every path returns null.
    /// </summary>
    private IEnumerable<Enemy> BuildEnemyPack(BlockBase block)
    {
        if (Game.IsPostTutorialRun)
        {
            return null;
        }

        // Difficulty grows with distance: at 100000 with a multiplier of 1 it is 100, giving a
        // minimum of 2 and a maximum of 4.
        float difficulty = Game.Distance / 1000f * OptionsStorage.EnemyMultiplier;
        int minCount = Mathf.RoundToInt(1f + 0.01f * difficulty);
        int maxCount = Mathf.RoundToInt(2f + 0.02f * difficulty);
        // The maximum is capped in order: by the mines limit, then at 4 without a grenade
        // launcher, then at 2 without a shotgun.
        if (maxCount > OptionsStorage.MaxEnemiesMines)
        {
            maxCount = OptionsStorage.MaxEnemiesMines;
        }
        if (!global::Player.Instance.Weapons.Has<GrenadeLauncherRGP40>() && maxCount > 4)
        {
            maxCount = 4;
        }
        if (!global::Player.Instance.Weapons.Has<Shotgun>() && maxCount > 2)
        {
            maxCount = 2;
        }

        // Count is drawn with both bounds included.
        int count = NGUITools.RandomRange(minCount, maxCount);
        for (int i = 0; i < count; i++)
        {
            BuildEnemy(block, true);
        }
        return null;
    }
}
