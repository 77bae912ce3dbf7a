/*
 * An enemy that waits at a road block's finish place and rolls toward the player once the player
 * comes within sight range. It is taken from a shared cache using the level's first Boulder
 * prefab, then set idle. The idle loop checks once per second for a living player standing on a
 * block, then switches to chasing. Chasing sets a fixed backward velocity and starts the
 * animation. Dying spawns debris at the top of the body collider and disposes the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/Boulder")]
    
public class Boulder : Enemy
{
    /// <summary>
    /// These are relative x offsets, scaled by half the place width: with a 4-unit place they give
    /// -1, 0 or 1, which is the left quarter, the centre or the right quarter.
    /// </summary>
    private static readonly float[] XPositions = {-0.5f, 0, 0.5f};
    private static readonly IEnumerable<Place.Type> BoulderIgnoredPlaces = new[] {Place.Type.Swimmable, Place.Type.Slippery, Place.Type.FreeFall};
    private Transform _mesh;

    public static Boulder BuildBoulder(LevelResources level, int sightRange = 30)
    {
        // First throws if the level lists no Boulder prefab.
        var result = _cache.Get<Boulder>(level.Enemies.First(e => e is Boulder));
        result.Enabled = true;
        result.SightRange = sightRange;
        result.Idle();
        return result;
    }

    protected void Awake()
    {
        // Passes the swimmable, slippery and free-fall place types to the base setup.
        base.Awake(BoulderIgnoredPlaces);
        _mesh = transform.FindChild("Model").FindChild("Mesh");
    }

    protected override IEnumerator AttackCoroutine()
    {
        DoAttacked();
        yield break;
    }

    protected override IEnumerator IdleCoroutine()
    {
        // The state is rechecked every second, so the loop ends by itself if something else
        // changes the state.
        while (State == States.Idle)
        {
            if (Player != null && !Player.IsDied && Player.Block != null &&
                Vector3.Distance(Player.transform.position, transform.position) < SightRange)
            {
                Chase();
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    protected override void PlaceChanged(BlockBase block, Place place, Place prevPlace)
    {
        if (State == States.Chase)
        {
            // While chasing, the boulder is turned to face backward again on every place change.
            transform.localRotation = Quaternion.LookRotation(Vector3.back);
        }
        base.PlaceChanged(block, place, prevPlace);
    }

    protected override IEnumerator ChaseCoroutine()
    {
        Velocity = Vector3.back*10f;
        animation.Play();
        yield break;
    }

    public override void Dispose()
    {
        animation.Stop();
        base.Die(null);
        base.Dispose();
    }

    public override Enemy SetBlock(BlockBase block)
    {
        // Single throws if the block has no finish place or more than one.
        var place = block.Places.Single(p => p.Finish);
        var xPos = XPositions.GetRandomItem() * place.Size.x / 2;
        // z is half the place depth, so the boulder starts midway along the place.
        SetPlace(place, new Vector3(xPos, 0, place.Size.z / 2));
        // Only the child mesh gets the random rotation, so the facing set on the next line is
        // unaffected.
        _mesh.localRotation = UnityEngine.Random.rotation;
        transform.localRotation = Quaternion.LookRotation(Vector3.back);
        var rend = transform.Find("Model/Mesh").GetComponent<Renderer>();
        rend.material = ZonesResources.Instance.Canyons[block.ZoneTexture];
        return base.SetBlock(block);
    }

    public override void Die(Weapon weapon)
    {
        Debris.BuildDebris(new Vector3(transform.position.x, transform.position.y + transform.FindChild("Body").collider.bounds.extents.y, transform.position.z)).Play();
        Dispose();
        base.Die(weapon);
    }

    /// <summary>
    /// The empty override means the boulder does nothing when the player dies.
    /// </summary>
    protected override void PlayerOnDied()
    {
    }
}
