/*
 * Declares shotgun ammunition as an empty subtype, taking all its behavior from BulletsPickup.
 */
using UnityEngine;

public class ShotgunBullets : BulletsPickup
{
}
