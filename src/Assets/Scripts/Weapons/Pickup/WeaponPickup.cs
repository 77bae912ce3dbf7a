/*
 * Groups weapon pickups under one PickUp subtype that so far adds no members of its own.
 */
using UnityEngine;

public class WeaponPickup : PickUp
{
}
