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
        if (UnityEngine.Random.value < 0.5f)
        {
            var bar = Bar.BuildBar(minesLevel);
            bar.transform.parent = transform;
            bar.transform.localPosition = Center;
            bar.transform.rotation = transform.rotation;
            Destroy(bar);
        }
        var dec = Decoration.Build(minesLevel.Stalaktit);
        dec.Put(this, 6);
        Destroy(dec);
        if (UnityEngine.Random.value < 0.5f)
        {
            var dec1 = Decoration.Build(minesLevel.Railway);
            dec1.transform.parent = transform;
            dec1.transform.localPosition = Vector3.zero;
            dec1.transform.rotation = transform.rotation;
            Destroy(dec1);
        }
        base.Init(level);
    }

    protected override void SetZoneTexture(int index)
    {
        var rend = transform.Find("Model/Mesh").GetComponent<Renderer>();
        rend.material = ZonesResources.Instance.Mines[index];
    }
}
