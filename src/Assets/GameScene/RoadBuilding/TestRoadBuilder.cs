/*
 * Canyon road builder used for testing: it starts with three simple roads, and every time the
 * player enters any block it calls Construct for more. The static Enter subscription is removed
 * only in Dispose, so Dispose must run to stop it.
 */
using System.Collections.Generic;

public class TestRoadBuilder : BlockBase.Transition.RoadBuilder<CanyonResources>
{
    public TestRoadBuilder(RoadController controller, int zone, BlockBase.Transition transition = null)
        : base(controller, zone, transition, 100)
    {
        Area = (CanyonResources)Areas["Canyon"];
        BlockBase.Enter += BlockBaseOnEnter;
    }

    public override void Dispose(bool keepThePath = false)
    {
        BlockBase.Enter -= BlockBaseOnEnter;
        base.Dispose(keepThePath);
    }

    private void BlockBaseOnEnter(BlockBase blockBase, Mobility mobility)
    {
        if (mobility is Player)
        {
            Construct();
        }
    }

    protected override IEnumerable<BlockBase> BlockFactory()
    {
        foreach (var block in BuildSimpleRoad(3))
        {
            yield return block;
        }
        // The loop never ends; as an iterator it only runs as far as its consumer pulls blocks.
        while (true)
        {
            BuildSimpleRoadWithEnemyAtTheEnd(2);
            foreach (var block in BuildSimpleRoad(2))
            {
                yield return block;
            }
        }
    }
}
