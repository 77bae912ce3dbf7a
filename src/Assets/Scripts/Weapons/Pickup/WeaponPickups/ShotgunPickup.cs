/*
 * Declares the shotgun's weapon pickup, which adds nothing to what WeaponPickup provides.
 */
using UnityEngine;

public class ShotgunPickup : WeaponPickup
{
}
