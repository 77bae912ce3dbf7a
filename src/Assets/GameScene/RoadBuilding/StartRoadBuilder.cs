/*
 * Builds the intro road: four intro caves, then a Cave2Canyon road, then hands off to a tutorial
 * or canyon builder from that road's transfer. Each time the player enters any block, Construct
 * runs again through the BlockBase.Enter subscription.
 */
using System.Collections.Generic;

public class StartRoadBuilder : BlockBase.Transition.RoadBuilder<IntroResources>
{
    public StartRoadBuilder(RoadController controller, int zone, BlockBase.Transition transition = null)
        : base(controller, zone, transition, 100)
    {
        // Throws if Areas has no "Intro" key or the entry is not IntroResources.
        Area = (IntroResources)Areas["Intro"];
        // Enter is static, so the handler must be removed in Dispose or it would keep calling
        // Construct.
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

    /// <summary>
    /// This is a lazy iterator: each block is built only when enumeration reaches it, and the
    /// hand-off runs only after the last yield is consumed.
    /// </summary>
    protected override IEnumerable<BlockBase> BlockFactory()
    {
        for (int i = 0; i < 4; i++)
        {
            var introCave = IntroCave.BuildIntroCave(Common, Area);
            introCave.SetPhysicalSolids(true);
            yield return introCave;
        }

        var lastBlock = BlockBase.BuildBlock<Road>(Area.Cave2Canyon, Common, Area);
        lastBlock.SetPhysicalSolids(true);
        yield return lastBlock;
       
        BlockBase.Transition.RoadBuilderBase builder;
        if (OptionsStorage.Tutorial)
        {
            // The next builder starts from the last block's transfer, so the road continues from
            // where the intro ends.
            builder = new TutorialBuilder(Controller, Zone, lastBlock.Transfer);
        }else builder = new CanyonBuilder(Controller, Zone, lastBlock.Transfer);
        builder.Construct();
    }
}
