/*
 * Straight road blocks: BuildStraight takes a random prefab of type T from the level's straights
 * through the shared cache and builds it, and pickups are spaced evenly along the block's length.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/Straight")]
public abstract class Straight : BlockBase
{
    private const float dist = 1.5f;

    public static T BuildStraight<T>(CommonResources common, LevelResources level) where T : Straight
    {
        var block = Cache.Get<T>(level.Straights.OfType<T>().GetRandomItem());
        block.Build(common, level);
        return block;
    }

    public override List<Vector3> GetPickUpPositions(float height, float xPos)
    {
        int count = GetPickUpCount();
        List<Vector3> pickUpList = new List<Vector3>(count);

        for (int i = 0; i < count; i++)
        {
            // Each slot is 1.5 long and the pickup sits in its middle: a block 24 long gives 16
            // pickups at z 0.75, 2.25 … 23.25.
            float z = dist * i + dist / 2;
            pickUpList.Add(new Vector3(xPos, height, z));
        }

        return pickUpList;
    }

    public override int GetPickUpCount()
    {
        return Mathf.FloorToInt(Size.z / dist);
    }
}
