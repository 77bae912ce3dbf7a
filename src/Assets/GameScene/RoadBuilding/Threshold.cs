/*
 * Jump obstacle block: Awake hooks the TriggerDispatcher on its ThresholdTrigger child so that a
 * Player entering that trigger sets off DoTrap, and BuildThreshold takes a random prefab from the
 * level's thresholds through the cache. Its zone texture is one canyon material, applied to the
 * model mesh and to every stone decoration.
 */
using System.Linq;
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/Threshold")]
public class Threshold : ObstacleBlock
{
    private const string ThresholdTriggerName = "ThresholdTrigger";

    protected override void Awake()
    {
        base.Awake();
        // The prefab needs a child with this name that carries both a Collider and a
        // TriggerDispatcher.
        var trigger = transform.FindChildRecursively(ThresholdTriggerName).GetComponent<Collider>();
        var dispatcher = trigger.GetComponent<TriggerDispatcher>();
        dispatcher.TriggerEnter += col =>
            {
                if (GetMobileEntity(col) is Player)
                {
                    DoTrap();
                }
            };
    }

    public static Threshold BuildThreshold(CommonResources common, LevelResources level)
    {
        var block = Cache.Get<Threshold>(level.Thresholds.GetRandomItem());
        block.Build(common, level);
        return block;
    }

    protected override void SetZoneTexture(int index)
    {
        transform.Find(ModelTransformName + "/Mesh").GetComponent<Renderer>().material = ZonesResources.Instance.Canyons[index];
        var stones = GetComponentsInChildren<StoneDecoration>().Select(st => st.transform.Find(ModelTransformName).renderer);

        foreach (var rend in stones)
        {
            rend.material = ZonesResources.Instance.Canyons[index];
        }
    }
}
