/*
 * Straight block for river segments, built either from random river resources or from a given
 * prefab fetched through Cache as type T.
 */
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/River")]
public class River : Straight
{
    public static River BuildRiver(CommonResources common, RiverResources level)
    {
        return BuildStraight<River>(common, level);
    }

    /// <summary>
    /// Lets callers pick the exact prefab and result type, for example a River subclass, instead of
    /// a random straight.
    /// </summary>
    public static T BuildRiver<T>(River prefab, CommonResources common, RiverResources level)
        where T: River
    {
        var block = Cache.Get<T>(prefab);
        block.Build(common, level);
        return block;
    }

    protected override void SetZoneTexture(int index)
    {
        // Only the object10 renderer under the mesh is re-textured, with the canyon material for
        // the zone.
        transform.Find(ModelTransformName + "/Mesh/object10").GetComponent<Renderer>().material = ZonesResources.Instance.Canyons[index];
    }
}
