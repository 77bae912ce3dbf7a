/*
 * Scripted opening stretch of canyon: BlockFactory yields a fixed sequence of roads, obstacles,
 * weapon pickups and tutorial enemies, branches side paths off to RiverBuilder and MinesBuilder,
 * and finally hands the road to a CanyonBuilder. The player's first entry into one of its own
 * blocks starts a coroutine that shows the tutorial once the HUD appears, and every player block
 * entry asks for more construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TutorialBuilder : BlockBase.Transition.RoadBuilder<CanyonResources>
{
    private const string PitForkName = "TutorialPitFork";
    private const string PitFork2Name = "TutorialPitFork2";

    private readonly IntroResources _intro;
    /// <summary>
    /// Set once, so the tutorial coroutine starts only for the first qualifying entry.
    /// </summary>
    private bool _isTutorialStarted;

    public TutorialBuilder(RoadController controller, int zone, BlockBase.Transition transition = null)
        : base(controller, zone, transition, 100)
    {
        Area = (CanyonResources)Areas["Canyon"];
        // Enemies and the pit fork prefabs come from the intro resources; the road pieces come
        // from the canyon.
        _intro = (IntroResources)Areas["Intro"];
        BlockBase.Enter += BlockBaseOnEnter;
    }

    public override void Dispose(bool keepThePath = false)
    {
        BlockBase.Enter -= BlockBaseOnEnter;
        base.Dispose(keepThePath);
    }

    private void BlockBaseOnEnter(BlockBase blockBase, Mobility mobility)
    {
        if (mobility is Player)
        {
            // Only blocks this builder made count, so entering a block from another area does not
            // start the tutorial.
            if (!_isTutorialStarted && blockBase.Builder == this)
            {
                _isTutorialStarted = true;
                Controller.StartCoroutine(StartTutorial());
            }
            // Runs on every player entry into any block, not just into this builder's blocks.
            Construct();
        }
    }

    private IEnumerator StartTutorial()
    {
        // the tutorial begins when the cave collapse scene is over and the HUD is shown
        while (!_disposed && !GameUI.HUD.IsVisible)
        {
            yield return null;
        }
        // Rechecked after the wait: by then the builder may be disposed, the player may have died,
        // or the tutorial may already be open.
        if (!_disposed && !Player.IsDied && !GameUI.Tutorial.IsShow)
        {
            GameUI.Tutorial.Show();
        }
    }

    protected override IEnumerable<BlockBase> BlockFactory()
    {
        // run-up: the tutorial greets the player before the first obstacle
        foreach (var block in BuildSpacing(40))
        {
            yield return block;
        }

        // jump
        yield return Threshold.BuildThreshold(Common, Area);
        foreach (var block in BuildSpacing(10))
        {
            yield return block;
        }

        // slide
        yield return Overhang.BuildOverhang(Common, Area);

        // machete: two zombies come one after another
        var road = BuildRoad();
        BuildTarget<TutorialZombie>(road, 0, 0);
        yield return road;
        foreach (var block in BuildSpacing(10))
        {
            yield return block;
        }
        road = BuildRoad();
        BuildTarget<TutorialZombie>(road, 0, 0);
        yield return road;
        foreach (var block in BuildSpacing(20))
        {
            yield return block;
        }

        // handgun: one zombie to be shot twice, then the reload
        road = BuildRoad();
        BuildWeapon(road, Common.PickUps.Handgun);
        yield return road;
        foreach (var block in BuildSpacing(20))
        {
            yield return block;
        }
        road = BuildRoad();
        BuildTarget<TutorialZombie>(road, 0, 0);
        yield return road;
        foreach (var block in BuildSpacing(30))
        {
            yield return block;
        }

        // shotgun: two orcs one behind the other (a shot hits the first two in its line), the reload and the switch
        // back to the handgun
        road = BuildRoad();
        BuildWeapon(road, Common.PickUps.Shotgun);
        yield return road;
        foreach (var block in BuildSpacing(10))
        {
            yield return block;
        }
        road = BuildRoad();
        BuildTarget<TutorialOrc>(road, 0, 0);
        BuildTarget<TutorialOrc>(road, 0, 1.5f);
        yield return road;
        foreach (var block in BuildSpacing(40))
        {
            yield return block;
        }

        // grenade launcher: a group of orcs
        road = BuildRoad();
        BuildWeapon(road, Common.PickUps.GrenadeLauncherRGP40);
        yield return road;
        foreach (var block in BuildSpacing(10))
        {
            yield return block;
        }
        road = BuildRoad();
        BuildTarget<TutorialOrc>(road, -1.5f, 0);
        BuildTarget<TutorialOrc>(road, 0, 0);
        BuildTarget<TutorialOrc>(road, 1.5f, 0);
        yield return road;
        foreach (var block in BuildSpacing(20))
        {
            yield return block;
        }

        // pits
        foreach (var block in BuildPitFork(PitForkName))
        {
            yield return block;
        }
        foreach (var block in BuildSpacing(10))
        {
            yield return block;
        }
        foreach (var block in BuildPitFork(PitFork2Name))
        {
            yield return block;
        }
        foreach (var block in BuildSpacing(10))
        {
            yield return block;
        }

        // river
        var riverFork = Fork.BuildFork<RiverFork>(Area.Forks.OfType<RiverFork>().GetRandomItem(), Common, Area);
        yield return riverFork;
        // The river branch gets its own builder; the object is not kept here.
        new RiverBuilder(Controller, Zone, riverFork.RiverTransition);
        // Later blocks of this sequence continue from the coast branch.
        _last = riverFork.CoastTransition;
        foreach (var block in BuildSpacing(20))
        {
            yield return block;
        }

        // crossroad: rubies on both ways, then the canyon goes on
        var crossroad = Fork.BuildFork<CrossroadFork>(Area.Forks.OfType<CrossroadFork>().GetRandomItem(), Common, Area);
        BlockBase.Transition toCanyon;
        BlockBase.Transition toMines;
        // A LeftFork sends its left branch to the mines cave and keeps the canyon on the right;
        // any other crossroad is the mirror image.
        if (crossroad is LeftFork)
        {
            toCanyon = crossroad.RightTransition;
            toMines = crossroad.LeftTransition;
        }
        else
        {
            toCanyon = crossroad.LeftTransition;
            toMines = crossroad.RightTransition;
        }
        yield return crossroad;

        // The cave and its rubies go on the mines branch, and a MinesBuilder then continues from
        // the cave's exit.
        _last = toMines;
        var cave = Cave.BuildCave(Common, (MinesResources)Areas["Mines"]);
        BuildRubies(cave);
        yield return cave;
        new MinesBuilder(Controller, Zone, cave.Transfer);

        // Switching back puts the exit road on the canyon branch.
        _last = toCanyon;
        var exitRoad = BuildRoad();
        BuildRubies(exitRoad);
        yield return exitRoad;

        // A CanyonBuilder takes over from the exit road and starts building at once; the iterator
        // then ends, so this builder yields nothing more.
        var builder = new CanyonBuilder(Controller, Zone, exitRoad.Transfer);
        builder.Construct();
    }

    private IEnumerable<BlockBase> BuildPitFork(string name)
    {
        // Fork prefabs are picked from the intro resources by exact name but are built with the
        // canyon Area.
        var prefab = _intro.Forks.FirstOrDefault(f => f.name == name);
        if (prefab == null)
        {
            // Since this is an iterator, the lookup and this throw happen only when the caller
            // first enumerates it, not when it is called.
            throw new InvalidOperationException("Intro resources have no fork " + name);
        }
        var fork = Fork.BuildFork<PitFork>(prefab, Common, Area);
        yield return fork;
        // The pit's bottom branch goes to the mines, while the top branch carries the tutorial on.
        new MinesBuilder(Controller, Zone, fork.BottomTransition);
        _last = fork.TopTransition;
    }

    private IEnumerable<BlockBase> BuildSpacing(float length)
    {
        float covered = 0;
        while (covered < length)
        {
            var road = BuildRoad();
            // At least 1 is counted per road, so zero-length blocks cannot loop forever; with
            // roads 24 long, a length of 40 gives two roads (24, then 48).
            covered += Mathf.Max(road.Size.z, 1f);
            yield return road;
        }
    }

    private Road BuildRoad()
    {
        return Road.BuildRoad(Common, Area);
    }

    private void BuildWeapon(BlockBase block, WeaponPickup prefab)
    {
        var pickUp = PickUp.BuildPickUp(prefab);
        // Floats at mid-length on the centre line of the block.
        pickUp.SetBlock(block, new Vector3(0, PickUp.FloatingHeight, block.Size.z / 2));
    }

    private void BuildTarget<T>(BlockBase block, float x, float z) where T : Enemy
    {
        var enemy = Enemy.BuildEnemy<T>(_intro);
        // Block-local point at x, centred lengthwise and shifted z further along; a z of 1.5 puts
        // the second orc 1.5 beyond the first.
        var position = new Vector3(x, 0, block.Size.z / 2 + z);
        var place = block.GetClosestPlace(position);
        // The block-local point goes to world space and then into the chosen place's own space,
        // which is the space SetPlace takes.
        enemy.SetPlace(place, place.transform.InverseTransformPoint(block.transform.TransformPoint(position)));
        // Faces along local -z and starts idle.
        enemy.transform.localRotation = Quaternion.LookRotation(Vector3.back);
        enemy.Idle();
    }

    private void BuildRubies(BlockBase block)
    {
        // The count and the positions both come from the block's own pickup layout, centred at x
        // 0.
        var rubies = PickUp.BuildPickUp<Ruby>(Common, block.GetPickUpCount());
        var coordinates = block.GetPickUpPositions(PickUp.FloatingHeight, 0);
        PickUp.SetBlockForSequence(block, rubies, coordinates);
    }
}
