/*
 * Base for obstacle blocks: BuildObstacle picks an overhang or a threshold with equal odds, and
 * subclasses call DoTrap to raise the static Trap event.
 */
using UnityEngine;
[AddComponentMenu("Scripts/RoadBuilding/ObstacleBlock")]
public abstract class ObstacleBlock : BlockBase
{
    public static event System.Action<ObstacleBlock> Trap;

    public static ObstacleBlock BuildObstacle(CommonResources common, LevelResources level)
    {
        switch (NGUITools.RandomRange(1, 2))
        {
            case 1:
                return Overhang.BuildOverhang(common, level);
            case 2:
                return Threshold.BuildThreshold(common, level);
            default:
                return null;
        }
    }

    protected void DoTrap()
    {
        if (Trap != null)
        {
            Trap(this);
        }
    }
}
