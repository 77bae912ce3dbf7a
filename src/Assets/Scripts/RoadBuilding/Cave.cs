/*
 * A straight mines cave that randomly dresses itself before the base initialisation runs. It may
 * add a bar, always adds a stalactite decoration, may add a railway, and textures its mesh with
 * the mines material for the current zone.
 */
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/Cave")]

public class Cave : Straight
{
    public static Cave BuildCave(CommonResources common, MinesResources level)
    {
        return BuildStraight<Cave>(common, level);
    }

    protected override void Init(LevelResources level)
    {
        var minesLevel = (MinesResources)level;
        // The bar and the railway each appear independently half the time. Both are parented to
        // the cave and given its rotation.
        if (UnityEngine.Random.value < 0.5f)
        {
            var bar = Bar.BuildBar(minesLevel);
            bar.transform.parent = transform;
            bar.transform.localPosition = Center;
            bar.transform.rotation = transform.rotation;
            Destroy(bar);
        }
        var stalactite = Decoration.Build(minesLevel.Stalaktit);
        stalactite.Put(this, 6);
        Destroy(stalactite);
        if (UnityEngine.Random.value < 0.5f)
        {
            var railway = Decoration.Build(minesLevel.Railway);
            railway.transform.parent = transform;
            railway.transform.localPosition = Vector3.zero;
            railway.transform.rotation = transform.rotation;
            Destroy(railway);
        }
        base.Init(level);
    }

    protected override void SetZoneTexture(int index)
    {
        // Expects a child named ModelTransformName + "/Mesh" that carries a Renderer.
        var rend = transform.Find(ModelTransformName + "/Mesh").GetComponent<Renderer>();
        rend.material = ZonesResources.Instance.Mines[index];
    }
}
