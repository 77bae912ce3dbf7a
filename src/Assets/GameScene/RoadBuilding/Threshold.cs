using System.Linq;
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/Threshold")]
public class Threshold : ObstacleBlock
{
    private const string ThresholdTriggerName = "ThresholdTrigger";
    private bool _isTripped;

    protected override void Awake()
    {
        base.Awake();
        var trigger = transform.FindChildRecursively(ThresholdTriggerName).GetComponent<Collider>();
        var dispatcher = trigger.GetComponent<TriggerDispatcher>();
        dispatcher.TriggerEnter += col =>
            {
                var player = GetMobileEntity(col) as Player;
                if (player != null && player.State != Player.PlayerState.Jump && !_isTripped)
                {
                    _isTripped = true;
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

    protected override void Build(CommonResources common, LevelResources level)
    {
        base.Build(common, level);
        _isTripped = false;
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
