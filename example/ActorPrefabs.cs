// The enemy, pickup, weapon and effect prefabs built in code, and the Level scene's CommonResources object that points at them.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds every enemy, pickup, weapon and effect prefab into Build.Library and hands them to a
/// scene object. CreateAssets fills the private fields, and it must run before
/// CreateCommonResources, which only copies them. Any field still unset would be copied as null.
/// </summary>
public static class ActorPrefabs
{
    /// <summary>
    /// The enemy prefabs are public. The fields below are private and reach the scene only through
    /// CreateCommonResources.
    /// </summary>
    public static Zombie ZombiePrefab;
    public static Orc OrcPrefab;
    public static Werewolf WerewolfPrefab;
    public static Bat BatPrefab;
    public static Boulder BoulderPrefab;
    public static TutorialZombie TutorialZombiePrefab;
    public static TutorialOrc TutorialOrcPrefab;

    /// <summary>
    /// Pickup prefabs. Five of them are shared between the PickUps and Loot holders.
    /// </summary>
    private static AidKit _firstAid;
    private static Ruby _ruby;
    private static HandgunBullets _handgunBullet;
    private static ShotgunBullets _shotgunBullet;
    private static GrenadeLauncherBullets _grenadeLauncherBullets;
    private static HandgunPickup _handgunPickup;
    private static ShotgunPickup _shotgunPickup;
    private static GrenadeLauncherM79Pickup _grenadeLauncherM79Pickup;
    private static GrenadeLauncherRGP40Pickup _grenadeLauncherRGP40Pickup;

    /// <summary>
    /// Weapon prefabs. The firearms are tied to their bullets pickups in Firearm.
    /// </summary>
    private static Machete _machete;
    private static Handgun _handgun;
    private static Shotgun _shotgun;
    private static GrenadeLauncherM79 _grenadeLauncherM79;
    private static GrenadeLauncherRGP40 _grenadeLauncherRGP40;

    /// <summary>
    /// Effect and prop prefabs. _solidMaterial is a physics material, not an object in the library.
    /// </summary>
    private static GameObject _bulletTrail;
    private static GameObject _explosion;
    private static Blood _blood;
    private static PhysicMaterial _solidMaterial;
    private static BladeTrail _bladeTrail;
    private static GameObject _torch;
    private static GrenadeLauncherRGP40Magazine _magazine;
    private static Debris _debris;
    private static GameObject _helmet;
    private static GameObject _hammer;
    private static GameObject _hack;

    // The clips each model controller looks up: "Attack..." (3 for people, 4 for bats), "Run...", "Die...", "Idle...",
    // Zombie's "Hit..." and "Walk", Orc's "Walk1", Werewolf's "Run1"/"Run2" and "Die1".."Die4", Bat's "Idle",
    // "Idle2Fly" and "Fly...". The attack moments are frames 4 to 18 of 30 fps.
    private static readonly string[] ZombieClips =
    {
        "Attack1:1", "Attack2:1", "Attack3:1", "Run1:1", "Die1:1.5", "Die2:1.5", "Idle1:2", "Hit1:0.6", "Walk:1.2"
    };

    /// <summary>
    /// Orc has two idle clips and its walk is "Walk1". Its Run1 lasts 0.8 s, against the zombie's 1
    /// s.
    /// </summary>
    private static readonly string[] OrcClips =
    {
        "Attack1:1", "Attack2:1", "Attack3:1", "Run1:0.8", "Die1:1.5", "Die2:1.5", "Idle1:2", "Idle2:2", "Walk1:1.2"
    };

    /// <summary>
    /// Werewolf has two runs and four deaths. Both runs loop because their names start with "Run".
    /// </summary>
    private static readonly string[] WerewolfClips =
    {
        "Attack1:0.8", "Attack2:0.8", "Attack3:1", "Run1:0.6", "Run2:0.7", "Die1:1.5", "Die2:1.5", "Die3:1.5", "Die4:1.5",
        "Idle1:2", "Walk:1.2"
    };

    /// <summary>
    /// Bat has four attacks. "Idle" and both "Fly" clips loop, while "Idle2Fly" is left to play
    /// once (see Model).
    /// </summary>
    private static readonly string[] BatClips =
    {
        "Attack1:0.6", "Attack2:0.8", "Attack3:0.7", "Attack4:0.5", "Idle:2", "Idle2Fly:0.5", "Fly1:0.5", "Fly2:0.6",
        "Die1:1", "Die2:1"
    };

    /// <summary>
    /// Each prefix is matched only at the start of a clip name, with ordinal comparison, so "Run1",
    /// "Walk1" and "Idle2" all loop.
    /// </summary>
    private static readonly string[] Looping = { "Run", "Walk", "Idle", "Fly", "Roll" };

    public static void CreateAssets()
    {
        // Blood is built first because Person and BatBuild copy _blood into each enemy. Its Splash
        // particles live 1 s, and "Floor" is an empty child.
        _blood = Build.Prefab<Blood>("Blood");
        var splash = Build.Child(_blood.transform, "Splash").AddComponent<ParticleSystem>();
        splash.startLifetime = 1f;
        Build.Child(_blood.transform, "Floor");

        // Debris particles live 1.5 s. Explosion and the two trails are library objects with a
        // particle system or line renderer, and the blade trail also carries BladeTrail.
        _debris = Build.Prefab<Debris>("Debris");
        _debris.gameObject.AddComponent<ParticleSystem>().startLifetime = 1.5f;
        _explosion = Build.Prefab("Explosion");
        _explosion.AddComponent<ParticleSystem>();
        _bulletTrail = Build.Prefab("BulletTrail");
        _bulletTrail.AddComponent<LineRenderer>();
        var blade = Build.Prefab("BladeTrail");
        blade.AddComponent<LineRenderer>();
        _bladeTrail = blade.AddComponent<BladeTrail>();
        // Made with new rather than through Build, so it has no place under the library root, and
        // its name is set by hand.
        _solidMaterial = new PhysicMaterial();
        _solidMaterial.name = "SolidMaterial";
        _magazine = Build.Prefab<GrenadeLauncherRGP40Magazine>("GrenadeLauncherRGP40Magazine");
        Build.Mesh(_magazine.transform, "Model/Mesh");

        // The torch of the cave collapse: carried, then thrown (ThrowItem makes its body dynamic and pushes it).
        _torch = Build.Prefab("Torch");
        Build.Mesh(_torch.transform, "Model/Mesh");
        Build.Child(_torch.transform, "Fire", new Vector3(0f, 0.6f, 0f)).AddComponent<ParticleSystem>();
        // Build.Kinematic turns gravity off, so it is switched back on here. The torch hangs still
        // while kinematic and falls once its body is made dynamic.
        Build.Kinematic(_torch).useGravity = true;

        // Helmet, hammer and hack are bare prefabs holding only a mesh.
        _helmet = Thing("Helmet");
        _hammer = Thing("Hammer");
        _hack = Thing("Hack");

        // Pickups come before the firearms that take them as BulletsType. The aid kit's Value is
        // 10, the ruby's and each bullets pickup's is 1, and each weapon pickup's is 0.
        _firstAid = Pickup<AidKit>("FirstAid", 10);
        _ruby = Pickup<Ruby>("Ruby", 1);
        _handgunBullet = Pickup<HandgunBullets>("HandgunBullet", 1);
        _shotgunBullet = Pickup<ShotgunBullets>("ShotgunBullet", 1);
        _grenadeLauncherBullets = Pickup<GrenadeLauncherBullets>("GrenadeLauncherBullets", 1);
        _handgunPickup = Pickup<HandgunPickup>("Handgun", 0);
        _shotgunPickup = Pickup<ShotgunPickup>("Shotgun", 0);
        _grenadeLauncherM79Pickup = Pickup<GrenadeLauncherM79Pickup>("GrenadeLauncherM79", 0);
        _grenadeLauncherRGP40Pickup = Pickup<GrenadeLauncherRGP40Pickup>("GrenadeLauncherRGP40", 0);

        // One Grenade bullet prefab is shared by both grenade launchers. The handgun and shotgun
        // get a null Bullet.
        var grenade = Build.Prefab<Bullet>("Grenade");
        Build.Mesh(grenade.transform, "Model/Mesh");
        _machete = Build.Prefab<Machete>("Machete");
        // The machete's swing sound lasts 0.4 s.
        _machete.Sound = Art.Sound("MacheteSwing", 0.4f);
        Build.Mesh(_machete.transform, "Model/Mesh");
        _handgun = Firearm<Handgun>("Handgun", _handgunBullet, null);
        _shotgun = Firearm<Shotgun>("Shotgun", _shotgunBullet, null);
        _grenadeLauncherM79 = Firearm<GrenadeLauncherM79>("GrenadeLauncherM79", _grenadeLauncherBullets, grenade);
        _grenadeLauncherRGP40 = Firearm<GrenadeLauncherRGP40>("GrenadeLauncherRGP40", _grenadeLauncherBullets, grenade);
        // Only the RGP40 gets a "Magazine" child, 0.1 below and 0.2 ahead of its origin.
        Build.Child(_grenadeLauncherRGP40.transform, "Magazine", new Vector3(0f, -0.1f, 0.2f));

        // Order matters here. Each Person builds "Model/Head" before Hosts looks it up. The Zombie
        // and Orc prefabs must exist before their tutorial versions reuse those prefabs' Pieces,
        // so tutorial enemies share the same gibs.
        ZombiePrefab = Person<Zombie>("Zombie", typeof(ZombieModelController), ZombieClips, 2f, Gibs("ZombiePieces"));
        Hosts(ZombiePrefab);
        OrcPrefab = Person<Orc>("Orc", typeof(OrcModelConroller), OrcClips, 2.2f, Gibs("OrcPieces"));
        WerewolfPrefab = Person<Werewolf>("Werewolf", typeof(WerewolfModelController), WerewolfClips, 2.2f, Gibs("WerewolfPieces"));
        TutorialZombiePrefab = Person<TutorialZombie>("TutorialZombie", typeof(ZombieModelController), ZombieClips, 2f, ZombiePrefab.Pieces);
        Hosts(TutorialZombiePrefab);
        TutorialOrcPrefab = Person<TutorialOrc>("TutorialOrc", typeof(OrcModelConroller), OrcClips, 2.2f, OrcPrefab.Pieces);
        // Bat and boulder have their own builders with round colliders. Neither gets Pieces, and
        // the boulder gets no Blood.
        BatPrefab = BatBuild();
        BoulderPrefab = BoulderBuild();
    }

    // The scene's CommonResources object, pointing at the prefabs (loot uses the road's pickups).
    public static CommonResources CreateCommonResources()
    {
        // A null parent puts the object at the scene root rather than under the inactive library.
        // Unlike the prefabs it points at, it is a live scene object.
        var common = Build.Child(null, "CommonResources").AddComponent<CommonResources>();
        common.PickUps = new CommonResources.PickUpsHolder();
        common.PickUps.FirstAid = _firstAid;
        common.PickUps.Ruby = _ruby;
        common.PickUps.HandgunBullet = _handgunBullet;
        common.PickUps.ShotgunBullet = _shotgunBullet;
        common.PickUps.GrenadeLauncherBullets = _grenadeLauncherBullets;
        common.PickUps.Handgun = _handgunPickup;
        common.PickUps.Shotgun = _shotgunPickup;
        common.PickUps.GrenadeLauncherM79 = _grenadeLauncherM79Pickup;
        common.PickUps.GrenadeLauncherRGP40 = _grenadeLauncherRGP40Pickup;
        // Loot holds the five consumables only. The four weapon pickups are listed in PickUps
        // alone.
        common.Loot = new CommonResources.LootHolder();
        common.Loot.FirstAid = _firstAid;
        common.Loot.Ruby = _ruby;
        common.Loot.HandgunBullet = _handgunBullet;
        common.Loot.ShotgunBullet = _shotgunBullet;
        common.Loot.GrenadeLauncherBullets = _grenadeLauncherBullets;
        common.Machete = _machete;
        common.Handgun = _handgun;
        common.Shotgun = _shotgun;
        common.GrenadeLauncherM79 = _grenadeLauncherM79;
        common.GrenadeLauncherRGP40 = _grenadeLauncherRGP40;
        common.BulletTrail = _bulletTrail;
        common.Explosion = _explosion;
        common.Blood = _blood;
        common.SolidMaterial = _solidMaterial;
        common.BladeTrail = _bladeTrail;
        common.Torch = _torch;
        common.GrenadeLauncherRGP40Magazine = _magazine;
        common.Debris = _debris;
        common.Helmet = _helmet;
        common.Hammer = _hammer;
        common.Hack = _hack;
        return common;
    }

    /// <summary>
    /// A prop prefab: a library object with only "Model/Mesh" under it.
    /// </summary>
    private static GameObject Thing(string name)
    {
        var go = Build.Prefab(name);
        Build.Mesh(go.transform, "Model/Mesh");
        return go;
    }

    /// <summary>
    /// Clip names count from 1. Sounds("ZombieAttack", 2, 0.6f) gives ZombieAttack1 and
    /// ZombieAttack2, each 0.6 s long, and a count of 0 gives an empty list.
    /// </summary>
    private static List<AudioClip> Sounds(string name, int count, float length)
    {
        var sounds = new List<AudioClip>();
        for (var i = 1; i <= count; i++)
        {
            sounds.Add(Art.Sound(name + i, length));
        }
        return sounds;
    }

    // A pickup: a trigger sphere on the pickups layer (it touches only the player's body).
    private static T Pickup<T>(string name, int value) where T : PickUp
    {
        var pickup = Build.Prefab<T>(name);
        var go = pickup.gameObject;
        go.layer = Build.Layer(LevelWorld.PickupLayer);
        var sphere = go.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        // A radius of 0.5 makes a one-unit sphere around the pickup's origin.
        sphere.radius = 0.5f;
        pickup.Value = value;
        // The sound name is the prefab name plus "Pickup", such as "RubyPickup", and lasts 0.4 s.
        pickup.PickupSound = Art.Sound(name + "Pickup", 0.4f);
        Build.Mesh(pickup.transform, "Model/Mesh");
        return pickup;
    }

    // A firearm: its sound, the bullets that refill it, the muzzle "Fire" (particles, with a flash light's animation
    // below) and the "Shells" it ejects on reloading.
    private static T Firearm<T>(string name, BulletsPickup bullets, Bullet bullet) where T : Firearms
    {
        var weapon = Build.Prefab<T>(name);
        var t = weapon.transform;
        // The shot sound is the name plus "Shot", such as "ShotgunShot", and lasts 0.5 s.
        weapon.Sound = Art.Sound(name + "Shot", 0.5f);
        weapon.BulletsType = bullets;
        weapon.Bullet = bullet;
        Build.Mesh(t, "Model/Mesh");
        // The muzzle sits 0.1 up and 0.6 ahead of the weapon's origin.
        var fire = Build.Child(t, "Fire", new Vector3(0f, 0.1f, 0.6f));
        fire.AddComponent<ParticleSystem>();
        // The light gets one 0.1 s "Flash" clip as its default clip. Because it is not played
        // automatically, it runs only when something plays it.
        var flash = Art.Animation(Build.Child(fire.transform, "Light"), "Flash:0.1");
        flash.clip = flash["Flash"].clip;
        flash.playAutomatically = false;
        Build.Child(t, "Shells").AddComponent<ParticleSystem>();
        return weapon;
    }

    // Gibs for a grenade's direct hit: loose bodies that the explosion throws about.
    private static Pieces Gibs(string name)
    {
        var pieces = Build.Prefab<Pieces>(name);
        for (var i = 0; i < 3; i++)
        {
            // Three pieces are stacked 0, 0.5 and 1 unit up.
            var piece = Build.Child(pieces.transform, "Piece", new Vector3(0f, 0.5f * i, 0f));
            Build.Mesh(piece.transform, "Mesh");
            // Each piece's Rigidbody is non-kinematic but has gravity off, so it does not fall on
            // its own.
            var body = piece.AddComponent<Rigidbody>();
            body.useGravity = false;
        }
        return pieces;
    }

    // The colliders every enemy has: "Body" (changes places, is run over by boulders), "AttackRange" (the player's body
    // entering it starts an attack) and "TargetTrigger" (what shots and the machete hit: raycasts only).
    private static void Parts(Transform t, Vector3 center, float size, bool round)
    {
        var body = Build.Child(t, "Body");
        body.layer = Build.Layer(LevelWorld.EnemyLayer);
        // Round parts (bat, boulder) use a sphere whose diameter is size. Upright ones use a
        // Y-axis capsule (direction 1) with height size and radius 0.4. Every body collider is a
        // trigger.
        if (round)
        {
            var sphere = body.AddComponent<SphereCollider>();
            sphere.center = center;
            sphere.radius = size * 0.5f;
            sphere.isTrigger = true;
        }
        else
        {
            var capsule = body.AddComponent<CapsuleCollider>();
            capsule.center = center;
            capsule.height = size;
            capsule.radius = 0.4f;
            capsule.direction = 1;
            capsule.isTrigger = true;
        }

        var range = Build.Child(t, "AttackRange");
        range.layer = Build.Layer(LevelWorld.AttackLayer);
        var reach = range.AddComponent<SphereCollider>();
        reach.center = center;
        // A round enemy's reach extends 0.1 beyond its body: bat 0.8 gives body 0.4 and reach 0.5,
        // boulder 2.4 gives 1.2 and 1.3. An upright enemy's reach is a fixed radius of 1 whatever
        // its height.
        reach.radius = round ? size * 0.5f + 0.1f : 1f;
        reach.isTrigger = true;
        range.AddComponent<TriggerDispatcher>();

        var target = Build.Child(t, "TargetTrigger");
        target.tag = Constants.Tags.TargetTrigger;
        target.layer = Build.Layer(LevelWorld.TargetLayer);
        // The target box matches the body's extent: a cube of side size for round parts, and 1 ×
        // size × 1 for upright ones (1 × 2 × 1 for the zombie).
        Build.Box(target, center, round ? Vector3.one * size : new Vector3(1f, size, 1f), true);
    }

    private static void Common(Enemy enemy, string name)
    {
        // The body is kinematic with gravity off, so physics never moves the enemy itself.
        Build.Kinematic(enemy.gameObject);
        enemy.gameObject.AddComponent<AudioSource>();
        // Two attack clips of 0.6 s and two death clips of 1 s, such as BoulderAttack1/2 and
        // BoulderDie1/2.
        enemy.AttackSound = Sounds(name + "Attack", 2, 0.6f);
        enemy.DieSound = Sounds(name + "Die", 2, 1f);
    }

    // A model child: the model controller with its Animation (walks, runs, idles and flights loop).
    private static Animation Model(Transform t, Type controller, string[] clips, float height)
    {
        var model = Build.Child(t, "Model");
        Build.Mesh(model.transform, "Mesh");
        // The controller before the Animation: its OnDisable stops the animation, so on a scene unload (which
        // destroys an object's components in order) the Animation must still be there.
        model.AddComponent(controller);
        var animation = Art.Animation(model, clips);
        // A clip loops when it matches any Looping prefix. "Idle2Fly" starts with "Idle", so it is
        // excluded by name. Every other clip keeps its default wrap mode.
        foreach (AnimationState state in animation)
        {
            foreach (var prefix in Looping)
            {
                if (state.name.StartsWith(prefix, StringComparison.Ordinal) && state.name != "Idle2Fly")
                {
                    state.wrapMode = WrapMode.Loop;
                }
            }
        }
        // Head sits 0.2 below the given height: zombie 2 gives 1.8, orc and werewolf 2.2 give 2.0,
        // and bat 0.8 gives 0.6. Hosts uses it as the helmet host.
        Build.Child(model.transform, "Head", new Vector3(0f, height - 0.2f, 0f));
        return animation;
    }

    private static T Person<T>(string name, Type controller, string[] clips, float height, Pieces pieces) where T : People
    {
        var enemy = Build.Prefab<T>(name);
        var t = enemy.transform;
        Common(enemy, name);
        enemy.Blood = _blood;
        enemy.Pieces = pieces;
        // Colliders are centred at half height, such as (0, 1.1, 0) for the 2.2 orc, so the
        // capsule spans from the ground to the top of the head.
        Parts(t, new Vector3(0f, height * 0.5f, 0f), height, false);
        Model(t, controller, clips, height);
        return enemy;
    }

    // Zombie's hosts for the helmet and the weapons it may carry.
    private static void Hosts(Zombie zombie)
    {
        // Must follow Person, which makes the "Model" and "Head" children looked up here.
        var model = zombie.transform.Find("Model");
        zombie.HelmetHost = model.Find("Head");
        // Hands sit 0.4 to either side, 1 up and 0.2 ahead, under Model.
        zombie.LeftWeaponHost = Build.Child(model, "LeftHand", new Vector3(-0.4f, 1f, 0.2f)).transform;
        zombie.RightWeaponHost = Build.Child(model, "RightHand", new Vector3(0.4f, 1f, 0.2f)).transform;
    }

    // The bat hangs at a block's spawn spot (its origin is its middle) and flies at the player.
    private static Bat BatBuild()
    {
        var bat = Build.Prefab<Bat>("Bat");
        Common(bat, "Bat");
        bat.Blood = _blood;
        // A sphere of 0.8 centred on the origin.
        Parts(bat.transform, Vector3.zero, 0.8f, true);
        Model(bat.transform, typeof(BatModelController), BatClips, 0.8f);
        return bat;
    }

    // The boulder rolls back along the road once the player comes into sight (its Animation's default clip rolls it);
    // only a grenade shatters it, into Debris.
    private static Boulder BoulderBuild()
    {
        var boulder = Build.Prefab<Boulder>("Boulder");
        Common(boulder, "Boulder");
        var roll = Art.Animation(boulder.gameObject, "Roll:1");
        // Roll loops and is made the default clip.
        roll["Roll"].wrapMode = WrapMode.Loop;
        roll.clip = roll["Roll"].clip;
        // Mesh and colliders are lifted by the radius (2.4 / 2 = 1.2), so the bottom of the sphere
        // rests on the origin.
        Build.Mesh(boulder.transform, "Model/Mesh").transform.localPosition = new Vector3(0f, 1.2f, 0f);
        Parts(boulder.transform, new Vector3(0f, 1.2f, 0f), 2.4f, true);
        return boulder;
    }
}
