/*
 * Passage block built from a random Passages prefab. Its zone texturing branches on the active
 * builder: canyon passages blend into the mines, and otherwise mines passages blend into the next
 * canyon zone.
 */
using System.Linq;
using UnityEngine;

public class Passage : BlockBase
{
    public static Passage BuildPassage(CommonResources common, LevelResources level)
    {
        var block = Cache.Get<Passage>(level.Passages.GetRandomItem());
        block.Build(common, level);
        return block;
    }

    protected override void SetZoneTexture(int index)
    {
        var rends = transform.Find(ModelTransformName).GetComponentsInChildren<Renderer>();
        print("Passage renderers " + rends.Count());

        foreach (Renderer rend in rends)
        {
            // Under a CanyonBuilder, the renderer named "Mesh" gets two sub-materials and every
            // other renderer gets the plain canyon material.
            if (Builder is CanyonBuilder)
            {
                if (rend.name == "Mesh")
                {
                    rend.materials = new[]
                        {
                            ZonesResources.Instance.Canyons[index],
                            ZonesResources.Instance.Canyon2NextMines[index]
                        };
                }
                else
                {
                    rend.material = ZonesResources.Instance.Canyons[index];
                }
            }
            else
            {
                if (rend.name == "Mesh")
                {
                    // The material order follows the mesh's sub-mesh order.
                    rend.materials = new[]
                        {
                            ZonesResources.Instance.Mines[index],
                            ZonesResources.Instance.Canyons[index==4?0:index+1],
                            ZonesResources.Instance.Mines2NextCanyon[index]
                        };
                }
                else
                {
                    rend.material = ZonesResources.Instance.Mines[index];
                }
            }
        }
    }
}
