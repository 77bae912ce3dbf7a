/*
 * Builds the river stretch: a river block, a river exit, then one random after-exit block whose
 * transfer hands off to a new CanyonBuilder. Started from a river fork, it waits for the player to
 * reach the fork's river place and disposes itself if the player leaves its path first; otherwise
 * it calls Construct on any player entry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RiverBuilder : BlockBase.Transition.RoadBuilder<RiverResources>
{
    private Place _riverPlace;
    public RiverBuilder(RoadController controller, int zone, BlockBase.Transition transition = null)
        : base(controller, zone, transition, 100)
    {
        Area = (RiverResources)Areas["River"];
        if (transition != null)
        {
            RiverFork fork = transition.Current as RiverFork;
            _riverPlace = fork.RiverPlace;
            BlockBase.PlaceChanged += BlockBaseOnPlaceChanged;
            BlockBase.Enter += BlockBaseOnEnterCheckDispose;
        }
        else
        {
            BlockBase.Enter += BlockBaseOnEnter;
        }
    }

    private void BlockBaseOnPlaceChanged(BlockBase blockBase, Place place, Mobility mob)
    {

        // Only the player reaching the river place commits this builder.
        if (_riverPlace == place && mob == Player)
        {
            Construct();
            // since we are on the right path we dont need this event handler
            BlockBase.PlaceChanged -= BlockBaseOnPlaceChanged;
            // From here on the builder keeps calling Construct on each player entry and no longer
            // checks for disposal.
            BlockBase.Enter += BlockBaseOnEnter;
            BlockBase.Enter -= BlockBaseOnEnterCheckDispose;
            _riverPlace = null;
        }
    }

    public override void Dispose(bool keepThePath = false)
    {
        // Handlers are detached before base disposal, so none can fire during it.
        BlockBase.Enter -= BlockBaseOnEnter;
        BlockBase.Enter -= BlockBaseOnEnterCheckDispose;
        BlockBase.PlaceChanged -= BlockBaseOnPlaceChanged;
        _riverPlace = null;
        base.Dispose(keepThePath);
    }

    private void BlockBaseOnEnterCheckDispose(BlockBase blockBase, Mobility mobility)
    {
        // Disposes when the current block of _last is disabled, or the player enters a block
        // outside the chain back from it.
        if (!_last.Current.Enabled || (mobility == Player && !_last.Current.IterateToFirst().Contains(blockBase)))
        {
            // builder OnEnter but we already used an exitpath so dispose builder
            Dispose(true);
        }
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
        yield return River.BuildRiver(Common, Area);
        yield return River.BuildRiver<River>(Area.RiverExit, Common, Area);
        // The canyon builder is created from this block's transfer before the block is yielded,
        // and the sequence ends after it.
        BlockBase exit = BlockBase.BuildBlock<BlockBase>(Area.AfterRiverExit.GetRandomItem(), Common, Area);
        new CanyonBuilder(Controller, Zone, exit.Transfer);
        yield return exit;
    }
}
