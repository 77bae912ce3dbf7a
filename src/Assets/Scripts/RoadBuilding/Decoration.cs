/*
 * Scenery objects taken from a "Decors" instance cache and attached as children of road blocks.
 * Build takes a pooled instance of a prefab and enables it. Put chooses a random spot and an
 * optional random yaw, then hands them to the overridable SetBlock.
 */
using UnityEngine;
using System;

[AddComponentMenu("Scripts/RoadBuilding/Decoration")]

public class Decoration : Entity
{
    protected static readonly InstancesCache _cache = new InstancesCache("Decors");

    public static Decoration BuildDecoration(LevelResources level)
    {
        return Build(level.Decorations.GetRandomItem());
    }

    public static Decoration Build(Decoration prefab)
    {
        var result = _cache.Get<Decoration>(prefab);
        result.Enabled = true;
        return result;
    }

    public virtual void SetBlock(BlockBase block, Vector3 position, Quaternion rotation)
    {
        transform.parent = block.transform;
        transform.localPosition = position;
        transform.localRotation = rotation;
    }

    public virtual void Put(BlockBase block, float yOffset = 0, bool rotate = false)
    {
        if (block == null)
        {
            // Put throws at once on a null block, before any transform change.
            throw new ArgumentNullException("block");
        }
        transform.parent = block.transform;
        // x spans the block width centred on its origin, while z runs from the origin forward
        // across the full depth.
        var pos = new Vector3(UnityEngine.Random.Range(-block.Size.x / 2, block.Size.x / 2), yOffset, UnityEngine.Random.Range(0, block.Size.z));
        Quaternion rot;
        if (rotate)
        {
            // With int arguments, Random.Range excludes its maximum, so the yaw is a whole number
            // of degrees from 0 to 359.
            rot = Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360), Vector3.up);
        }
        else
        {
            rot = Quaternion.LookRotation(Vector3.forward);
        }
        SetBlock(block, pos, rot);
    }

    /// <summary>
    /// Returns this class's own cache, so decorations are pooled apart from other entities.
    /// </summary>
    protected override InstancesCache Cache {
        get {
            return _cache;
        }
    }
}
