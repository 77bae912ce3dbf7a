/*
 * Builds pickups, places them on level blocks and reports when the player collects one, taking
 * every instance from one shared "Pickups" instances cache. BuildPickUp<T> chooses by type: one
 * aid kit, a batch of rubies, or for each weapon either the weapon itself if it has not been
 * picked yet or a batch of its ammo sized by the rounds the player holds. SetBlock and
 * SetBlockForSequence attach built pickups to a block. Contact with the player's body raises the
 * static Collect event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class PickUp : Entity
{
    public struct PickUpCoord
    {
        public PickUp PickUp;
        public Vector3 Coord;
    }

    public const float FloatingHeight = 0.5f;
    protected static readonly InstancesCache _cache = new InstancesCache("Pickups");

    public AudioClip PickupSound;
    public int Value;

    public static event Action<PickUp> Collect;

    /// <summary>
    /// Returns null when T matches no branch. The count argument is used only for rubies, because
    /// each weapon branch sizes its own ammo batch.
    /// </summary>
    public static IEnumerable<PickUp> BuildPickUp<T>(CommonResources common, int count) where T : PickUp
    {
        IEnumerable<PickUp> result = null;

        if (typeof(T) == typeof(AidKit))
        {
            var pickup = _cache.Get<AidKit>(common.PickUps.FirstAid);
            pickup.Enabled = true;
            result = new List<PickUp>(1) { pickup };
        }
        else if (typeof(T) == typeof(Ruby))
        {
            result = CreatePickUps<Ruby>(common.PickUps.Ruby, count).Cast<PickUp>();
        }
        else if (typeof(T) == typeof(HandgunPickup) || typeof(T) == typeof(HandgunBullets))
        {
            if (OptionsStorage.GetPickedWeapon(common.PickUps.Handgun))
            {
                var remainingBullets = Player.Instance.Weapons.Find(w => w is Handgun).Rounds;
                // Below 56 remaining rounds the batch comes from GetDefaultBulletsCount. Otherwise
                // it is only a small random count from RandomRange(1, 2).
                var roundValue = remainingBullets < (6 + 50) ? GetDefaultBulletsCount() : NGUITools.RandomRange(1, 2);
                result = CreatePickUps<HandgunBullets>(common.PickUps.HandgunBullet, roundValue).Cast<PickUp>();
            }
            else
            {
                result = new[] { BuildPickUp(common.PickUps.Handgun) };
            }
        }
        else if (typeof(T) == typeof(ShotgunPickup) || typeof(T) == typeof(ShotgunBullets))
        {
            if (OptionsStorage.GetPickedWeapon(common.PickUps.Shotgun))
            {
                var remainingBullets = Player.Instance.Weapons.Find(w => w is Shotgun).Rounds;
                var roundValue = remainingBullets < (8 + 24) ? GetDefaultBulletsCount() : NGUITools.RandomRange(1, 2);
                result = CreatePickUps<ShotgunBullets>(common.PickUps.ShotgunBullet, roundValue).Cast<PickUp>();
            }
            else
            {
                result = new[] { BuildPickUp(common.PickUps.Shotgun) };
            }
        }
        else if (typeof(T) == typeof(GrenadeLauncherRGP40Pickup) || typeof(T) == typeof(GrenadeLauncherBullets))
        {
            if (OptionsStorage.GetPickedWeapon(common.PickUps.GrenadeLauncherRGP40))
            {
                var remainingBullets = Player.Instance.Weapons.Find(w => w is GrenadeLauncherRGP40).Rounds;
                // Grenade batches are half the default count, with integer division, so a default
                // of 5 gives 2.
                var roundValue = remainingBullets < (4 + 20) ? GetDefaultBulletsCount() / 2 : NGUITools.RandomRange(1, 2);
                result = CreatePickUps<GrenadeLauncherBullets>(common.PickUps.GrenadeLauncherBullets, roundValue)
                    .Cast<PickUp>();
            }
            else
            {
                result = new[] { BuildPickUp(common.PickUps.GrenadeLauncherRGP40) };
            }
        }

        return result;
    }

    private static int GetDefaultBulletsCount()
    {
        // The count grows with the player's distance. For example, Distance 4500 gives 4500 / 2000
        // = 2.25, which rounds up to 3, so the result is 4 or 5 plus 3.
        return (NGUITools.RandomRange(4, 5) + Mathf.CeilToInt(Player.Instance.Distance / 2000f));
    }

    public static PickUp BuildPickUp<T>(T pickupPrefab) where T : PickUp
    {
        return _cache.Get<T>(pickupPrefab);
    }

    protected static IEnumerable<T> CreatePickUps<T>(T prefab, int count) where T : PickUp
    {
        var array = new T[count];

        for (int i = 0; i < count; i++)
        {
            // Each element comes from its own cache Get, so the batch holds count separate
            // instances.
            array[i] = _cache.Get<T>(prefab);
        }

        return array;
    }

    protected void DoCollect()
    {
        // Collect is null when nothing has subscribed, so the event is only raised if it has
        // listeners.
        if (Collect != null)
        {
            Collect(this);
        }
    }

    protected override InstancesCache Cache
    {
        get { return _cache; }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (Player.Instance.IsPlayerBody(other))
        {
            DoCollect();
        }
    }

    public void SetBlock(BlockBase block)
    {
        Place place = block.Places.GetRandomItem();

        // The pickup goes to a random place on the block, FloatingHeight above it and halfway
        // along the place's z size.
        base.SetPlace(place, new Vector3(0f, FloatingHeight, place.Size.z / 2f));
    }

    public void SetBlock(BlockBase block, Vector3 localPosition)
    {
        Enabled = true;

        transform.parent = block.transform;
        transform.localPosition = localPosition;
    }

    public static int SetBlockForSequence(BlockBase block, IEnumerable<PickUp> sequence, IEnumerable<Vector3> coordinates)
    {
        // Only the smaller of the two counts is placed. Extra pickups stay unplaced, and the
        // return value tells the caller how many were used.
        var minValue = sequence.Count() <= coordinates.Count() ? sequence.Count() : coordinates.Count();
        int startCoordIndex = 0;

        if (minValue < coordinates.Count())
        {
            // This centres the pickups among the coordinates. For example, 3 pickups and 8
            // coordinates give a start of (8 - 3) / 2 = 2, so coordinates 2, 3 and 4 are used.
            startCoordIndex = (coordinates.Count() - minValue) / 2;
        }

        for (int i = 0; i < minValue; i++)
        {
            var item = sequence.ElementAt(i);
            item.SetBlock(block, coordinates.ElementAt(i + startCoordIndex));
        }

        return minValue;
    }
}
