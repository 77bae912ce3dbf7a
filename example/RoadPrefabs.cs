// The road's prefabs (blocks, forks, decorations) built in code, and the Level scene's four LevelResources objects that point at them.
using UnityEngine;

public static class RoadPrefabs
{
    // A road is 8 wide; places are 6 high (bats fly up to 5.5); a straight is 15 long (10 pickups 1.5 apart).
    private const float Width = 8f;
    private const float Height = 6f;
    private const float Length = 15f;

    // Side turns: 15 degrees on a radius of 180/pi, so that LeftTurn/RightTurn's 10 pickups 1.5 degrees apart cover them.
    private const float TurnRadius = 180f / Mathf.PI;
    private const float TurnAngle = 15f;
    private const int TurnSegments = 3;

    // Hills: 30 long, 10 up or down, along DownTurn's pickup profile.
    private const float HillLength = 30f;
    private const float HillHeight = 10f;
    private const int HillSegments = 5;
    private const float HillRunUp = 1f;

    // Pits and the river's fall: the way below is 10 down.
    private const float Depth = 10f;

    // Intro
    private static IntroCave _introCave;
    private static Road _cave2Canyon;
    private static FallingStone _fallingStone;
    private static Decoration _stalaktit;
    private static PitFork _tutorialPitFork;
    private static PitFork _tutorialPitFork2;

    // Canyon
    private static Road _road;
    private static Threshold _threshold;
    private static Overhang _overhang;
    private static LeftTurn _leftTurn;
    private static RightTurn _rightTurn;
    private static UpTurn _upTurn;
    private static DownTurn _downTurn;
    private static PitFork _pitFork;
    private static RiverFork _riverFork;
    private static LeftFork _leftFork;
    private static RightFork _rightFork;
    private static Passage _canyonPassage;
    private static Decoration[] _canyonDecorations;

    // Mines
    private static Cave _cave;
    private static LeftFork _minesLeftFork;
    private static RightFork _minesRightFork;
    private static Passage _minesPassage;
    private static Bar _bar;
    private static Lamp _lamp;
    private static Decoration _railway;
    private static Decoration[] _minesDecorations;

    // River
    private static River _river;
    private static River _riverExit;

    public static void CreateAssets()
    {
        _stalaktit = Decor<Decoration>("Stalaktit", LevelWorld.CavelightDecorLayer);
        _railway = Decor<Decoration>("Railway", LevelWorld.CavelightDecorLayer);
        _lamp = Decor<Lamp>("Lamp", LevelWorld.DynamicLightLayer);
        _bar = Decor<Bar>("Bar", LevelWorld.CavelightDecorLayer);
        Build.Child(_bar.transform, "LampPlace", new Vector3(-Width * 0.5f + 0.5f, 4f, 0f));
        Build.Child(_bar.transform, "LampPlace", new Vector3(Width * 0.5f - 0.5f, 4f, 0f));
        _canyonDecorations = new[]
        {
            Decor<Decoration>("Cactus", LevelWorld.DaylightDecorLayer),
            Decor<Decoration>("Rock", LevelWorld.DaylightDecorLayer)
        };
        _minesDecorations = new[] { Decor<Decoration>("Crate", LevelWorld.CavelightDecorLayer) };
        _fallingStone = Build.Prefab<FallingStone>("FallingStone");
        Build.Mesh(_fallingStone.transform, "Model/Mesh");

        _introCave = Straight<IntroCave>("IntroCave", Place.Type.Runnable, false);
        SetHeight(_introCave, 7f);
        Walls(_introCave.transform);
        _cave2Canyon = Straight<Road>("Cave2Canyon", Place.Type.Runnable, true);
        Walls(_cave2Canyon.transform);
        _tutorialPitFork = PitForkBlock("TutorialPitFork");
        _tutorialPitFork2 = PitForkBlock("TutorialPitFork2");

        _road = Straight<Road>("Road", Place.Type.Runnable, true);
        Dressing(_road.transform);
        Walls(_road.transform);
        _threshold = Straight<Threshold>("Threshold", Place.Type.Runnable, true);
        Stone(_threshold.transform, new Vector3(Width * 0.5f + 1f, 0f, Length * 0.5f));
        // Low across the road a few units in: a jump begun on entering the block is still in the air there.
        Trigger(_threshold.transform, "ThresholdTrigger", new Vector3(0f, 0.3f, 3.25f), new Vector3(Width, 0.6f, 0.5f));
        _overhang = Straight<Overhang>("Overhang", Place.Type.Runnable, true);
        Stone(_overhang.transform, new Vector3(-Width * 0.5f - 1f, 0f, Length * 0.5f));
        // From 1 to 3 high: over a crouching body (0.4 high), in the way of a standing (2) or jumping one.
        Trigger(_overhang.transform, "OverhangTrigger", new Vector3(0f, 2f, 3.5f), new Vector3(Width, 2f, 1f));
        _leftTurn = SideTurn<LeftTurn>("LeftTurn", true);
        _rightTurn = SideTurn<RightTurn>("RightTurn", false);
        _upTurn = Hill<UpTurn>("UpTurn", true);
        _downTurn = Hill<DownTurn>("DownTurn", false);
        _pitFork = PitForkBlock("PitFork");
        _riverFork = RiverForkBlock("RiverFork");
        _leftFork = Crossroad<LeftFork>("LeftFork");
        _rightFork = Crossroad<RightFork>("RightFork");
        _canyonPassage = PassageBlock("Canyon2Mines");

        _cave = Straight<Cave>("Cave", Place.Type.Runnable, false);
        Walls(_cave.transform);
        SpawnSpots(_cave.transform);
        _minesLeftFork = Crossroad<LeftFork>("MinesLeftFork");
        _minesRightFork = Crossroad<RightFork>("MinesRightFork");
        _minesPassage = PassageBlock("Mines2Canyon");

        _river = Straight<River>("River", Place.Type.Swimmable, false);
        Build.Mesh(_river.transform, "Model/Mesh/object10");
        _riverExit = RiverExitBlock("RiverExit");
    }

    // The scene's LevelResources objects (named as RoadController looks them up), pointing at the prefabs.
    public static LevelResources[] CreateLevelResources()
    {
        var intro = Resources<IntroResources>("Intro");
        intro.Straights = new Straight[] { _introCave };
        intro.Cave2Canyon = _cave2Canyon;
        intro.FallingStone = _fallingStone;
        intro.Stalaktit = _stalaktit;
        intro.Forks = new Fork[] { _tutorialPitFork, _tutorialPitFork2 };
        intro.Enemies = new Enemy[] { ActorPrefabs.TutorialZombiePrefab, ActorPrefabs.TutorialOrcPrefab };

        var canyon = Resources<CanyonResources>("Canyon");
        canyon.Straights = new Straight[] { _road };
        canyon.Thresholds = new[] { _threshold };
        canyon.Overhangs = new[] { _overhang };
        canyon.Turns = new Turn[] { _leftTurn, _rightTurn, _upTurn, _downTurn };
        canyon.Forks = new Fork[] { _pitFork, _riverFork, _leftFork, _rightFork };
        canyon.Passages = new[] { _canyonPassage };
        canyon.Decorations = _canyonDecorations;
        canyon.Enemies = new Enemy[] { ActorPrefabs.ZombiePrefab, ActorPrefabs.OrcPrefab, ActorPrefabs.WerewolfPrefab, ActorPrefabs.BatPrefab, ActorPrefabs.BoulderPrefab };

        var mines = Resources<MinesResources>("Mines");
        mines.Straights = new Straight[] { _cave };
        mines.Forks = new Fork[] { _minesLeftFork, _minesRightFork };
        mines.Passages = new[] { _minesPassage };
        mines.Decorations = _minesDecorations;
        mines.Enemies = new Enemy[] { ActorPrefabs.ZombiePrefab, ActorPrefabs.OrcPrefab, ActorPrefabs.WerewolfPrefab, ActorPrefabs.BatPrefab };
        mines.Bars = new Decoration[] { _bar };
        mines.Lamp = _lamp;
        mines.Stalaktit = _stalaktit;
        mines.Railway = _railway;

        var river = Resources<RiverResources>("River");
        river.Straights = new Straight[] { _river };
        river.RiverExit = _riverExit;
        river.AfterRiverExit = new BlockBase[] { _road };

        return new LevelResources[] { intro, canyon, mines, river };
    }

    private static T Resources<T>(string name) where T : LevelResources
    {
        var resources = Build.Child(null, name).AddComponent<T>();
        resources.Straights = new Straight[0];
        resources.Overhangs = new Overhang[0];
        resources.Thresholds = new Threshold[0];
        resources.Turns = new Turn[0];
        resources.Decorations = new Decoration[0];
        resources.Enemies = new Enemy[0];
        resources.Forks = new Fork[0];
        resources.Passages = new Passage[0];
        return resources;
    }

    #region Blocks

    // A block prefab: the block component on the root of a prefab in the library.
    private static T Block<T>(string name, int visibility) where T : BlockBase
    {
        var block = Build.Prefab<T>(name);
        block.VisibilityDesigner = visibility;
        return block;
    }

    // A place: a trigger box on the road layer; "forward" boxes reach ahead of the place's origin, the others behind it
    // (a Finish place's origin is the block's exit).
    private static Place AddPlace(Transform block, string name, Vector3 position, Quaternion rotation, Vector3 center, Vector3 size, Place.Type kind, bool start, bool finish, bool branch)
    {
        var go = Build.Child(block, name, position);
        go.transform.localRotation = rotation;
        go.layer = Build.Layer(LevelWorld.RoadLayer);
        var place = go.AddComponent<Place>();
        place.Kind = kind;
        place.Start = start;
        place.Finish = finish;
        place.Branch = branch;
        var box = go.GetComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = center;
        box.size = size;
        return place;
    }

    private static Place Ahead(Transform block, string name, Vector3 position, Quaternion rotation, float length, float width, Place.Type kind, bool start, bool finish, bool branch)
    {
        return AddPlace(block, name, position, rotation, new Vector3(0f, Height * 0.5f, length * 0.5f), new Vector3(width, Height, length), kind, start, finish, branch);
    }

    private static Place Behind(Transform block, string name, Vector3 position, Quaternion rotation, float length, float width, Place.Type kind, bool finish, bool branch)
    {
        return AddPlace(block, name, position, rotation, new Vector3(0f, Height * 0.5f, -length * 0.5f), new Vector3(width, Height, length), kind, false, finish, branch);
    }

    // A straight block: one place, both Start and Finish (BlockBase makes its exit at the end).
    private static T Straight<T>(string name, Place.Type kind, bool stones) where T : BlockBase
    {
        var block = Block<T>(name, (int)Length);
        var t = block.transform;
        Build.Mesh(t, "Model/Mesh");
        Ahead(t, "Place", Vector3.zero, Quaternion.identity, Length, Width, kind, true, true, false);
        if (stones)
        {
            Stone(t, new Vector3(Width * 0.5f + 1.5f, 0f, Length * 0.3f));
        }
        return block;
    }

    private static void SetHeight(BlockBase block, float height)
    {
        var box = block.transform.Find("Place").GetComponent<BoxCollider>();
        box.size = new Vector3(box.size.x, height, box.size.z);
        box.center = new Vector3(box.center.x, height * 0.5f, box.center.z);
    }

    // Road: stones, decoration places and spawn spots for bats.
    private static void Dressing(Transform t)
    {
        for (var i = 0; i < 3; i++)
        {
            var side = i % 2 == 0 ? 1f : -1f;
            Build.Child(t, "DecorationPlace", new Vector3(side * (Width * 0.5f + 2f), 0f, 2.5f + i * 5f)).AddComponent<DecorationPlace>();
        }
        SpawnSpots(t);
    }

    // Up to three bats come to a block (two in a pack and one more).
    private static void SpawnSpots(Transform t)
    {
        Build.Child(t, "SpawnSpot", new Vector3(-2f, 3.5f, Length * 0.3f)).AddComponent<SpawnSpot>();
        Build.Child(t, "SpawnSpot", new Vector3(2f, 3.5f, Length * 0.5f)).AddComponent<SpawnSpot>();
        Build.Child(t, "SpawnSpot", new Vector3(0f, 4f, Length * 0.8f)).AddComponent<SpawnSpot>();
    }

    private static void Stone(Transform t, Vector3 position)
    {
        var stone = Build.Child(t, "Stone", position);
        stone.AddComponent<StoneDecoration>();
        Build.Mesh(stone.transform, "Model");
    }

    // Canyon walls beside the road: solids for the enemies' line of sight and for shots (made physical by the intro).
    private static void Walls(Transform t)
    {
        foreach (var side in new[] { -1f, 1f })
        {
            var wall = Build.Child(t, "Wall", new Vector3(side * (Width * 0.5f + 0.5f), 0f, 0f));
            wall.layer = Build.Layer(LevelWorld.SolidLayer);
            Build.Box(wall, new Vector3(0f, Height * 0.5f, Length * 0.5f), new Vector3(1f, Height, Length), true);
            wall.AddComponent<Solid>();
        }
    }

    // An obstacle's trigger: a TriggerDispatcher box on the obstacle layer (it touches only the player's body).
    private static void Trigger(Transform t, string name, Vector3 center, Vector3 size)
    {
        var go = Build.Child(t, name);
        go.layer = Build.Layer(LevelWorld.ObstacleLayer);
        Build.Box(go, center, size, true);
        go.AddComponent<TriggerDispatcher>();
    }

    // LeftTurn/RightTurn: segment places along the arc (each a chord facing its middle), then a short Finish place at the
    // end facing the exit heading. Left: centre at (-R, 0, 0); right: centre at (R, 0, 0).
    private static T SideTurn<T>(string name, bool left) where T : Turn
    {
        var block = Block<T>(name, (int)Length);
        var t = block.transform;
        Build.Mesh(t, "Model/Mesh");
        var sign = left ? -1f : 1f;
        var step = TurnAngle / TurnSegments;
        var chord = 2f * TurnRadius * Mathf.Sin(step * 0.5f * Mathf.Deg2Rad);
        for (var i = 0; i < TurnSegments; i++)
        {
            Ahead(t, i == 0 ? "Start" : "Segment" + i, ArcPoint(i * step, sign), Quaternion.Euler(0f, sign * (i + 0.5f) * step, 0f), chord, Width, Place.Type.Runnable, i == 0, false, false);
        }
        Behind(t, "Finish", ArcPoint(TurnAngle, sign), Quaternion.Euler(0f, sign * TurnAngle, 0f), 1f, Width, Place.Type.Runnable, true, false);

        var outside = -sign * (Width * 0.5f + 1.5f);
        Stone(t, ArcPoint(TurnAngle * 0.5f, sign) + Quaternion.Euler(0f, sign * TurnAngle * 0.5f, 0f) * new Vector3(outside, 0f, 0f));
        for (var i = 0; i < 3; i++)
        {
            var angle = TurnAngle * (i + 0.5f) / 3f;
            var across = i % 2 == 0 ? Width * 0.5f + 2f : -Width * 0.5f - 2f;
            Build.Child(t, "DecorationPlace", ArcPoint(angle, sign) + Quaternion.Euler(0f, sign * angle, 0f) * new Vector3(across, 0f, 0f)).AddComponent<DecorationPlace>();
        }
        Build.Child(t, "SpawnSpot", ArcPoint(TurnAngle * 0.3f, sign) + new Vector3(-2f, 3.5f, 0f)).AddComponent<SpawnSpot>();
        Build.Child(t, "SpawnSpot", ArcPoint(TurnAngle * 0.5f, sign) + new Vector3(2f, 3.5f, 0f)).AddComponent<SpawnSpot>();
        Build.Child(t, "SpawnSpot", ArcPoint(TurnAngle * 0.8f, sign) + new Vector3(0f, 4f, 0f)).AddComponent<SpawnSpot>();
        return block;
    }

    private static Vector3 ArcPoint(float degrees, float sign)
    {
        var radians = degrees * Mathf.Deg2Rad;
        return new Vector3(sign * (TurnRadius - TurnRadius * Mathf.Cos(radians)), 0f, TurnRadius * Mathf.Sin(radians));
    }

    // UpTurn/DownTurn: places pitched along the hill's profile, then a short level Finish place at the top or bottom.
    private static T Hill<T>(string name, bool up) where T : Turn
    {
        var block = Block<T>(name, (int)HillLength);
        var t = block.transform;
        Build.Mesh(t, "Model/Mesh");
        // A short level Start place (entering a pitched box can tilt the body out of it again for a frame, a second
        // Enter), then the slopes from its end, so that the body reaches them a few frames later (not in the same step).
        Ahead(t, "Start", Vector3.zero, Quaternion.identity, HillRunUp, Width, Place.Type.Runnable, true, false, false);
        var step = (HillLength - HillRunUp) / HillSegments;
        for (var i = 0; i < HillSegments; i++)
        {
            var from = HillPoint(HillRunUp + i * step, up);
            var to = HillPoint(HillRunUp + (i + 1) * step, up);
            Ahead(t, "Slope" + (i + 1), from, Quaternion.LookRotation(to - from), (to - from).magnitude, Width, Place.Type.Runnable, false, false, false);
        }
        Behind(t, "Finish", HillPoint(HillLength, up), Quaternion.identity, 1f, Width, Place.Type.Runnable, true, false);
        Stone(t, HillPoint(HillLength * 0.5f, up) + new Vector3(Width * 0.5f + 1.5f, 0f, 0f));
        Build.Child(t, "SpawnSpot", HillPoint(HillLength * 0.3f, up) + new Vector3(-2f, 3.5f, 0f)).AddComponent<SpawnSpot>();
        Build.Child(t, "SpawnSpot", HillPoint(HillLength * 0.5f, up) + new Vector3(2f, 3.5f, 0f)).AddComponent<SpawnSpot>();
        Build.Child(t, "SpawnSpot", HillPoint(HillLength * 0.7f, up) + new Vector3(0f, 4f, 0f)).AddComponent<SpawnSpot>();
        return block;
    }

    // DownTurn's pickup profile (0 to -10 over 30; UpTurn reads it backwards, 0 to +10), squeezed into the slopes
    // after the level run-up.
    private static Vector3 HillPoint(float d, bool up)
    {
        var s = Mathf.Max(0f, d - HillRunUp) * HillLength / (HillLength - HillRunUp);
        var u = up ? HillLength - s : s;
        var y = (7f * u * u * u - 378f * u * u + 290f * u) / 14250f;
        return new Vector3(0f, up ? y + HillHeight : y, d);
    }

    // PitFork: a run-up, the "Pit" (a low FreeFall place over the gap, 10 deep), "TopExit" on the far side (tall, so it
    // catches the jumper) and "BottomExit" 10 below (not a branch: it must still be taken after the Pit).
    private static PitFork PitForkBlock(string name)
    {
        var block = Block<PitFork>(name, 14);
        var t = block.transform;
        Build.Mesh(t, "Model/Mesh");
        Ahead(t, "Start", Vector3.zero, Quaternion.identity, 3f, Width, Place.Type.Runnable, true, false, false);
        var pit = AddPlace(t, "Pit", new Vector3(0f, 0f, 3f), Quaternion.identity, new Vector3(0f, -0.45f, 1.5f), new Vector3(Width, 1.1f, 3f), Place.Type.FreeFall, false, false, true);
        pit.GroundOffset = -Depth;
        Behind(t, "TopExit", new Vector3(0f, 0f, 14f), Quaternion.identity, 8f, Width, Place.Type.Runnable, true, true);
        Behind(t, "BottomExit", new Vector3(0f, -Depth, 14f), Quaternion.identity, 12f, Width, Place.Type.Runnable, true, false);
        return block;
    }

    // RiverFork: a run-up, "CoastExit" on the far side of the gap, and "RiverExit" (a direct child: the wrong turn and
    // the way on): its origin is down at the water 10 below, its box reaches back up to cover the gap.
    private static RiverFork RiverForkBlock(string name)
    {
        var block = Block<RiverFork>(name, 14);
        var t = block.transform;
        Build.Mesh(t, "Model/Mesh/object10");
        Ahead(t, "Start", Vector3.zero, Quaternion.identity, 3f, Width, Place.Type.Runnable, true, false, false);
        Behind(t, "CoastExit", new Vector3(0f, 0f, 14f), Quaternion.identity, 8f, Width, Place.Type.Runnable, true, true);
        AddPlace(t, "RiverExit", new Vector3(0f, -Depth, 6f), Quaternion.identity, new Vector3(0f, (Depth + 0.1f) * 0.5f, -1.5f), new Vector3(Width, Depth + 0.1f, 3f), Place.Type.Swimmable, false, true, true);
        return block;
    }

    // The river's last block: swimming, then a bank where he climbs out and runs.
    private static River RiverExitBlock(string name)
    {
        var block = Block<River>(name, (int)Length);
        var t = block.transform;
        Build.Mesh(t, "Model/Mesh/object10");
        Ahead(t, "Water", Vector3.zero, Quaternion.identity, 10f, Width, Place.Type.Swimmable, true, false, false);
        Behind(t, "Bank", new Vector3(0f, 0f, Length), Quaternion.identity, 5f, Width, Place.Type.Runnable, true, false);
        return block;
    }

    // Crossroads: the ways part 30 degrees to each side; the player's lateral position decides which exit he touches first.
    // The Start place ends 6 ahead, short of the exits' nearest corner (7.5): on entering a way the player is set across
    // it (Player.PlaceChanged) and may step back a little, which must not take him into Start again (a second Enter).
    private static T Crossroad<T>(string name) where T : CrossroadFork
    {
        var block = Block<T>(name, 16);
        var t = block.transform;
        Build.Mesh(t, "Model/Mesh");
        Ahead(t, "Start", Vector3.zero, Quaternion.identity, 6f, Width, Place.Type.Runnable, true, false, false);
        Behind(t, "LeftExit", new Vector3(-6f, 0f, 16f), Quaternion.Euler(0f, -30f, 0f), 8f, 6f, Place.Type.Runnable, true, true);
        Behind(t, "RightExit", new Vector3(6f, 0f, 16f), Quaternion.Euler(0f, 30f, 0f), 8f, 6f, Place.Type.Runnable, true, true);
        return block;
    }

    // Passage (the zone change): one place; its "Model" holds the renderers, the one named "Mesh" gets 2-3 materials.
    private static Passage PassageBlock(string name)
    {
        var block = Block<Passage>(name, (int)Length);
        var t = block.transform;
        Build.Mesh(t, "Model/Mesh");
        Build.Mesh(t, "Model/Rocks");
        Ahead(t, "Place", Vector3.zero, Quaternion.identity, Length, Width, Place.Type.Runnable, true, true, false);
        return block;
    }

    #endregion

    // A decoration prefab (pooled by the game): its component and a blank mesh on a decoration layer.
    private static T Decor<T>(string name, string layer) where T : Decoration
    {
        var decoration = Build.Prefab<T>(name);
        decoration.gameObject.layer = Build.Layer(layer);
        var mesh = Build.Mesh(decoration.transform, "Model/Mesh");
        mesh.gameObject.layer = decoration.gameObject.layer;
        return decoration;
    }
}
