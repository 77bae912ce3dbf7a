/*
 * Intro cave with three stalactites and four falling stones, set up before the base build.
 */
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/IntroCave")]

public class IntroCave : Straight {

    public static IntroCave BuildIntroCave(CommonResources common, IntroResources level)
    {
        return BuildStraight<IntroCave>(common, level);
    }

    protected override void Build(CommonResources common, LevelResources level)
    {
        var introLevel = (IntroResources)level;
        for (int i = 0; i < 3; i++)
        {
            var dec = Decoration.Build(introLevel.Stalaktit);
            dec.Put(this, 6);
        }
        var prefab = introLevel.FallingStone;
        for (int i = 0; i < 4; i++)
        {
            var stone = FallingStone.Create(prefab, this);
            // Each stone receives its own random value between 0 and 10.
            stone.Fall(Random.value*10);
        }
        base.Build(common, level);
    }

    /// <summary>
    /// Left empty, so the intro cave keeps its material in every zone.
    /// </summary>
    protected override void SetZoneTexture(int index)
    {
    }
}
