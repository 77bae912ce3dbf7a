// The Level scene's world, built in code: the stand-in for the scene's road resources, player, camera and game objects.
using UnityEngine;

public static class LevelWorld
{
    // The physics layers of the world's colliders (the game's own names first, then the host's).
    public const string SolidLayer = "Solid";
    public const string TargetLayer = "EnemyTarget";
    public const string PlayerLayer = "PlayerMob";
    public const string PickupLayer = "Pickups";
    public const string DaylightDecorLayer = "DaylightDecor";
    public const string CavelightDecorLayer = "CavelightDecor";
    public const string DynamicLightLayer = "DynamicLight";
    public const string RoadLayer = "Road";
    public const string ObstacleLayer = "Obstacle";
    public const string EnemyLayer = "EnemyMob";
    public const string AttackLayer = "AttackRange";

    private const int LayerCount = 32;

    // The only pairs of layers whose colliders touch: places with every mover's body, the player's body with
    // pickups, obstacle triggers and attack ranges, and enemy bodies with each other (a rolling boulder runs them over).
    private static readonly string[][] Touching =
    {
        new[] { PlayerLayer, RoadLayer },
        new[] { EnemyLayer, RoadLayer },
        new[] { PlayerLayer, PickupLayer },
        new[] { PlayerLayer, ObstacleLayer },
        new[] { PlayerLayer, AttackLayer },
        new[] { EnemyLayer, EnemyLayer }
    };

    // Assets built into Build.Library, called once after each Engine.Reset (before any scene is loaded).
    public static void BuildAssets()
    {
        ActorPrefabs.CreateAssets();
        RoadPrefabs.CreateAssets();
    }

    // The physics layer matrix: every pair of layers is ignored except the ones in Touching.
    public static void SetupLayers()
    {
        foreach (var name in new[] { SolidLayer, TargetLayer, PlayerLayer, PickupLayer, DaylightDecorLayer, CavelightDecorLayer, DynamicLightLayer, RoadLayer, ObstacleLayer, EnemyLayer, AttackLayer })
        {
            Build.Layer(name);
        }
        for (var a = 0; a < LayerCount; a++)
        {
            for (var b = a; b < LayerCount; b++)
            {
                Physics.IgnoreLayerCollision(a, b, true);
            }
        }
        foreach (var pair in Touching)
        {
            Physics.IgnoreLayerCollision(Build.Layer(pair[0]), Build.Layer(pair[1]), false);
        }
    }

    // The Level scene's world objects; the scene builder holds Awake back until the whole scene is built.
    public static Game BuildScene()
    {
        var zones = Build.Child(null, "ZonesResources").AddComponent<ZonesResources>();
        zones.Canyons = Materials("Canyon");
        zones.Mines = Materials("Mines");
        zones.Overhangs = Materials("Overhang");
        zones.Canyon2Mines = Materials("Canyon2Mines");
        zones.Canyon2NextMines = Materials("Canyon2NextMines");
        zones.Mines2NextCanyon = Materials("Mines2NextCanyon");

        var common = ActorPrefabs.CreateCommonResources();
        var resources = RoadPrefabs.CreateLevelResources();

        var road = Build.Child(null, "RoadController").AddComponent<RoadController>();
        road.Resources = resources;
        road.Common = common;

        var player = BuildPlayer();
        BuildCamera(player);

        var game = Build.Child(null, "Game").AddComponent<Game>();
        game.Common = common;
        game.Level = resources[1];
        return game;
    }

    private static Material[] Materials(string name)
    {
        var materials = new Material[5];
        for (var i = 0; i < materials.Length; i++)
        {
            materials[i] = Art.Material(name + i);
        }
        return materials;
    }

    // The player is built fresh with every scene: his model controller adds events to his own clips.
    private static Player BuildPlayer()
    {
        var go = Build.Child(null, "Player");
        go.tag = "Player";
        var t = go.transform;
        var player = go.AddComponent<Player>();
        go.AddComponent<PlayerController>();
        Build.Kinematic(go);

        // Body: a direct child (crouching turns it along z), the only collider of the player.
        var body = Build.Child(t, "Body");
        body.layer = Build.Layer(PlayerLayer);
        var capsule = body.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 1f, 0f);
        capsule.radius = 0.4f;
        capsule.height = 2f;
        capsule.direction = 1;

        Build.Child(t, "TargetTrigger", new Vector3(0f, 1.2f, 0f));
        Build.Child(t, "HealthbarAnchorX", new Vector3(0f, 2.4f, 0f));
        Build.Child(t, "LifeBar", new Vector3(0f, 1.2f, 0f));

        var dust = Build.Child(t, "Dust");
        dust.AddComponent<ParticleSystem>();
        dust.AddComponent<Dust>();

        var model = Build.Child(t, "Model");
        Build.Mesh(model.transform, "Mesh");
        var neck = Build.Child(model.transform, "Bip01", new Vector3(0f, 1f, 0f)).transform;
        foreach (var bone in new[] { "Bip01 Pelvis", "Bip01 Spine", "Bip01 Spine1", "Bip01 Spine2", "Bip01 Neck" })
        {
            neck = Build.Child(neck, bone, new Vector3(0f, 0.15f, 0f)).transform;
        }
        var rightHand = Build.Child(Build.Child(neck, "Bip01 R Clavicle", new Vector3(0.2f, 0f, 0f)).transform, "Bip01 R Hand", new Vector3(0.2f, -0.4f, 0.3f));
        var leftHand = Build.Child(Build.Child(neck, "Bip01 L Clavicle", new Vector3(-0.2f, 0f, 0f)).transform, "Bip01 L Hand", new Vector3(-0.2f, -0.4f, 0.3f));
        player.WeaponContainer = Build.Child(rightHand.transform, "WeaponContainer").transform;
        player.LeftPalm = Build.Child(leftHand.transform, "LeftPalm").transform;

        var animation = Art.Animation(model, PlayerClips);
        foreach (var loop in new[] { "Run", "CrouchLoop1", "CrouchLoop2", "FreeFall", "Slide", "Swim", "TorchRun", "FallDownLoop" })
        {
            animation[loop].wrapMode = WrapMode.Loop;
        }
        animation.clip = animation["Run"].clip;
        model.AddComponent<PlayerModelController>();
        return player;
    }

    // Every clip PlayerModelController and Player look up (lengths cover the events added at frames 1 to 31 of 30 fps).
    private static readonly string[] PlayerClips =
    {
        "Run:0.8", "Jump1:0.9", "Jump2:1",
        "CrouchBegin1:0.3", "CrouchLoop1:0.6", "CrouchEnd1:0.3",
        "CrouchBegin2:0.3", "CrouchLoop2:0.7", "CrouchEnd2:0.4",
        "Stumble:0.5", "StumbleFall:1", "Stumle:0.5", "FallBack:1.5", "Lie:1.5", "SlideLeft:0.5", "SlideRight:0.5",
        "FallDown:1", "FallDownLoop:1", "Hit:0.5", "FreeFall:1", "Slide:1", "Swim:1", "TorchRun:0.8", "TorchThrow:0.8",
        "MacheteSlashRightToLeft:0.5", "MacheteSlashLeftToRight:0.5", "MacheteSlashMiddle:0.5",
        "ShotgunOut:0.5", "ShotgunRun:0.8", "ShotgunShoot:0.6", "ShotgunReload:1.2",
        "HandgunShoot:0.4", "HandgunGet(Put):0.5", "HandgunReload2:1",
        "GrenadeLauncherReload:1.5", "GrenadeLauncherShoot:0.6", "GrenadeLauncherRun:0.8"
    };

    private static void BuildCamera(Player player)
    {
        var go = Build.Child(null, "Main Camera", new Vector3(0f, 3.5f, -5f));
        go.tag = "MainCamera";
        var camera = go.AddComponent<Camera>();
        camera.fieldOfView = 60f;
        camera.nearClipPlane = 0.3f;
        camera.farClipPlane = 300f;
        var tracker = go.AddComponent<PlayerCameraTracker>();
        tracker.Player = player;
        var effects = go.AddComponent<CameraEffects>();
        effects.Black = Art.Texture("Black");
        go.AddComponent<MainCameraLOD>();
    }
}
