using UnityEngine;
[AddComponentMenu("Scripts/RoadBuilding/ObstacleBlock")]
public abstract class ObstacleBlock : BlockBase
{
    public static event System.Action<ObstacleBlock> Trap;

    public static ObstacleBlock BuildObstacle(CommonResources common, LevelResources level)
    {
        int i = NGUITools.RandomRange(1, 2);

        switch (i)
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
