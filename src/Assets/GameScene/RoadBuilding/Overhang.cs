/*
 * Obstacle block that fires its trap when the player enters a child trigger. It is fetched from
 * Cache using a random level prefab, and it re-skins its mesh and stone decorations per zone.
 */
using System.Linq;
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/Overhang")]
public class Overhang : ObstacleBlock
{
    private const string OverhangTriggerName = "OverhangTrigger";
    protected override void Awake()
    {
        base.Awake();
        // The OverhangTrigger child must exist and carry a TriggerDispatcher, or Awake throws; the
        // handler is attached once per instance.
        var trigger = transform.FindChildRecursively(OverhangTriggerName).GetComponent<Collider>();
        var dispatcher = trigger.GetComponent<TriggerDispatcher>();
        dispatcher.TriggerEnter += col =>
            {
                // Only Player entities spring the trap; other mobile entities pass through.
                if (GetMobileEntity(col) is Player)
                {
                    DoTrap();
                }
            };

    }

    public static Overhang BuildOverhang(CommonResources common, LevelResources level)
    {
        // Random.Range with ints excludes the maximum, so any index from 0 to Length−1 can be
        // picked; an empty Overhangs array makes the indexing throw.
        var block = Cache.Get<Overhang>(level.Overhangs[Random.Range(0, level.Overhangs.Length)]);
        block.Build(common, level);
        return block;
    }

    // ReSharper disable once RedundantOverridenMember
    protected override void Build(CommonResources common, LevelResources level)
    {
        base.Build(common, level);
    }

    protected override void SetZoneTexture(int index)
    {
        // The main mesh uses the Overhangs material, while stone decorations get the Canyons
        // material for the same zone index.
        transform.Find(ModelTransformName + "/Mesh").GetComponent<Renderer>().material = ZonesResources.Instance.Overhangs[index];
        var stones = GetComponentsInChildren<StoneDecoration>().Select(st => st.transform.Find(ModelTransformName).renderer);

        foreach (var rend in stones)
        {
            rend.material = ZonesResources.Instance.Canyons[index];
        }
    }
}
