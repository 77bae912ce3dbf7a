/*
 * An abstract road block that must have exactly one start place and at least two branch places.
 * Awake checks both rules and takes Size from the start place's collider bounds. BuildFork fetches
 * a cached instance and calls Build with the resources. Subclasses raise the static WrongTurn
 * event through DoWrongTurn.
 */
using UnityEngine;
using System;
using System.Linq;

[AddComponentMenu("Scripts/RoadBuilding/Fork")]

public abstract class Fork : BlockBase
{
    private GameObject _start;

    public static event Action<BlockBase, Place> WrongTurn;

    public static T BuildFork<T>(Fork prefab, CommonResources common, LevelResources level) where T : Fork
    {
        var result = Cache.Get<T>(prefab);
        result.Build(common, level);
        return result;
    }

    protected override void Awake()
    {
        base.Awake();
        _start = Places.Single(p => p.Start).gameObject;
        if (Places.Count(p => p.Branch) < 2)
        {
            throw new InvalidOperationException("Fork has less than 2 branch Places");
        }
        Size = _start.collider.bounds.size;
    }

    public override void Dispose()
    {
        // Disposal is refused while the fork is still linked to a previous block or to any next
        // block.
        if (Prev != null || Nexts.Any())
        {
            throw new InvalidOperationException("Block is not clear: " + this);
        }
        base.Dispose();
    }

    protected static void DoWrongTurn(BlockBase block, Place place)
    {
        // The null check is needed because raising an event with no subscribers would throw a
        // NullReferenceException.
        if (WrongTurn != null)
        {
            WrongTurn(block, place);
        }
    }
}
