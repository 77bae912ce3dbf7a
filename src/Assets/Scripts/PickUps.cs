/*
 * Declares empty pickup kinds told apart only by class, with ammunition kinds grouped under the
 * abstract BulletsPickup.
 */
using UnityEngine;

public class AidKit : PickUp
{
}

public abstract class BulletsPickup : PickUp
{
	
}

public class HandgunBullets : BulletsPickup
{
	
}

public class GrenadeLauncherBullets : BulletsPickup
{
	
}


public class HandgunPickup : WeaponPickup
{
	
}

public class GrenadeLauncherRGP40Pickup : WeaponPickup
{
	
}

public class GrenadeLauncherM79Pickup : WeaponPickup
{
	
}


public class MachetePickup : WeaponPickup
{
	
}
