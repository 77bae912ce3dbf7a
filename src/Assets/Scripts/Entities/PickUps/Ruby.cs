/*
 * Declares a ruby pickup that adds no members, so it behaves exactly like the inherited PickUp.
 */
using UnityEngine;

public class Ruby : PickUp
{
}
