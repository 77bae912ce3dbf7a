/*
 * A scene-wide holder of prefabs and materials for pickups, loot, player and enemy weapons, and
 * effects. Instance finds the component in the scene on first access and caches it in a static
 * field. AllWeapons and AllEnemyWeapons build their lists from the serialized fields on first
 * read. After that they return the same list, so later changes to those fields are not seen.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class CommonResources : MonoBehaviour
{
    /// <summary>
    /// Serializable lets Unity show and save the nested fields in the inspector.
    /// </summary>
    [Serializable]
    public class PickUpsHolder
    {
        public AidKit FirstAid;
        public Ruby Ruby;
        public HandgunBullets HandgunBullet;
        public ShotgunBullets ShotgunBullet;
        public GrenadeLauncherBullets GrenadeLauncherBullets;
        public HandgunPickup Handgun;
        public ShotgunPickup Shotgun;
        public GrenadeLauncherM79Pickup GrenadeLauncherM79;
        public GrenadeLauncherRGP40Pickup GrenadeLauncherRGP40;
    }

    /// <summary>
    /// Holds only ammunition, the aid kit and the ruby. It has no weapon pickups.
    /// </summary>
    [Serializable]
    public class LootHolder
    {
        public AidKit FirstAid;
        public Ruby Ruby;
        public HandgunBullets HandgunBullet;
        public ShotgunBullets ShotgunBullet;
        public GrenadeLauncherBullets GrenadeLauncherBullets;
    }

    private static CommonResources _instance;

    public static CommonResources Instance {
        get {
            // If no CommonResources exists in the scene, the result stays null and the scene is
            // searched again on every access.
            return _instance ?? (_instance = (CommonResources)FindObjectOfType(typeof(CommonResources)));
        }
    }

    public PickUpsHolder PickUps;
    public LootHolder Loot;
    public Machete Machete;
    public Handgun Handgun;
    public Shotgun Shotgun;
    public GrenadeLauncherM79 GrenadeLauncherM79;
    public GrenadeLauncherRGP40 GrenadeLauncherRGP40;
    public GameObject BulletTrail;
    public GameObject Explosion;
    public Blood Blood;
    public PhysicMaterial SolidMaterial;
    public BladeTrail BladeTrail;
    public GameObject Torch;
    public GrenadeLauncherRGP40Magazine GrenadeLauncherRGP40Magazine;
    public Debris Debris;

    public IEnumerable<WeaponPickup> AllWeapons { get {
        
            if (_allWeapons == null) {
                // Only three pickups are listed here. The M79 pickup is left out.
                _allWeapons = new List<WeaponPickup>{
                    PickUps.Handgun,
                    PickUps.Shotgun,
                    PickUps.GrenadeLauncherRGP40
                };
            }
            return _allWeapons;
        }
    }

    private List<WeaponPickup> _allWeapons;

    public GameObject Helmet;
    public GameObject Hammer;
    public GameObject Hack;

    private List<GameObject> _allEnemyWeapons;

    public IEnumerable<GameObject> AllEnemyWeapons { get {

        if (_allEnemyWeapons == null) {
            _allEnemyWeapons = new List<GameObject>{
                Hammer,
                Hack
            };
        }
        return _allEnemyWeapons;
    }
}
}
