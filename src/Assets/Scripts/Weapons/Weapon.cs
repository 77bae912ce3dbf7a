/*
 * Base for every weapon. Subclasses fill in capacity, range, level and name in Awake. The static
 * factories clone the matching shared prefab, UseWeapon plays the use sound, and the protected
 * helpers raise static events. Those events are shared by all instances, so each listener hears
 * every weapon.
 */
using System;
using UnityEngine;

public abstract class Weapon : MonoBehaviour, IComparable<Weapon>
{
	public static event Action MagazineEmptied;
	public static event Action OutOfRounds;
	public static event Action<Enemy, Weapon> Hit;

	public AudioClip Sound;
	public BulletsPickup BulletsType;

	/// <summary>
	/// Orders weapons by Level. A null other yields 1, so null sorts before any weapon. As an
	/// explicit interface member, this is reachable only through IComparable&lt;Weapon&gt;, for
	/// example by default sorting.
	/// </summary>
	int IComparable<Weapon>.CompareTo(Weapon other)
	{
		return other != null ? Level.CompareTo(other.Level) : 1;
	}

	public int Magazine
	{
		get;
		set;
	}

	public int MagazineCapacity
	{
		get;
		protected set;
	}

	public int Rounds
	{
		get;
		protected set;
	}

	public int Level
	{
		get;
		protected set;
	}

	public float ActionRange
	{
		get;
		protected set;
	}

	public string Name
	{
		get;
		protected set;
	}

	/// <summary>
	/// Only Machete, Handgun, Shotgun and GrenadeLauncherRGP40 map to a prefab; for any other T,
	/// prefab stays null.
	/// </summary>
	public static T CreateWeapon<T>(CommonResources common) where T : Weapon
	{
		GameObject prefab = null;
		if (typeof(T) == typeof(Machete))
		{
			prefab = common.Machete.gameObject;
		}
		else if (typeof(T) == typeof(Handgun))
		{
			prefab = common.Handgun.gameObject;
		}
		else if (typeof(T) == typeof(Shotgun))
		{
			prefab = common.Shotgun.gameObject;
		}
		else if (typeof(T) == typeof(GrenadeLauncherRGP40))
		{
			prefab = common.GrenadeLauncherRGP40.gameObject;
		}

		var instance = ((GameObject)Instantiate(prefab)).GetComponent<T>();
		// Copying the prefab name drops the "(Clone)" suffix that Instantiate adds.
		instance.name = prefab.name;
		return instance;
	}

    /// <summary>
    /// Uses the same mapping as the generic overload, keyed on the pickup's runtime type, and
    /// returns the base Weapon component.
    /// </summary>
    public static Weapon CreateWeapon(WeaponPickup pickup, CommonResources common)
    {
		GameObject prefab = null;
        if (pickup is MachetePickup)
        {
            prefab = common.Machete.gameObject;
        }
        else if (pickup is HandgunPickup)
        {
			prefab = common.Handgun.gameObject;
        }
        else if (pickup is ShotgunPickup)
        {
			prefab = common.Shotgun.gameObject;
        }
        else if (pickup is GrenadeLauncherRGP40Pickup)
        {
			prefab = common.GrenadeLauncherRGP40.gameObject;
        }

		var instance = ((GameObject)Instantiate(prefab)).GetComponent<Weapon>();
		instance.name = prefab.name;
		return instance;
	}

	public virtual void UseWeapon(Vector2 position, float time = 0)
	{
		// Cold weapons skip the sound while it is still playing, so fast repeated swings don't
		// overlap it; firearms play it on every use.
		if ((this is Coldarms && !Audio.IsPlaying(Sound)) || this is Firearms)
		{
			Audio.PlaySoundAudioClip(Sound, false, 0f, 1f);
		}
	}

	protected void OnEmptiedMagazine()
	{
		// Checking for null avoids a NullReferenceException when nothing is subscribed.
		if (MagazineEmptied != null) MagazineEmptied();
	}

	protected void OnOutOfRounds()
	{
		if (OutOfRounds != null) OutOfRounds();
	}

	protected void DoHit(Enemy enemy, Weapon weapon)
	{
		if (Hit != null)
		{
			Hit(enemy, weapon);
		}
	}
}
