/*
 * Plain straight road block built through BuildStraight. Zone texturing puts the same canyon
 * material on the main mesh and on each StoneDecoration's model.
 */
using System.Linq;
using UnityEngine;
using Transform = UnityEngine.Transform;

[AddComponentMenu("Scripts/RoadBuilding/Road")]
public class Road : Straight
{
    public static Road BuildRoad(CommonResources common, LevelResources level)
    {
        return BuildStraight<Road>(common, level);
    }

    protected override void SetZoneTexture(int index)
    {
        transform.Find(ModelTransformName + "/Mesh").GetComponent<Renderer>().material = ZonesResources.Instance.Canyons[index];
        // Each StoneDecoration needs a child named ModelTransformName, or reading its renderer
        // throws when the loop runs.
        var stones = GetComponentsInChildren<StoneDecoration>().Select(st => st.transform.Find(ModelTransformName).renderer);

        foreach (var rend in stones)
        {
            rend.material = ZonesResources.Instance.Canyons[index];
        }
    }
}
