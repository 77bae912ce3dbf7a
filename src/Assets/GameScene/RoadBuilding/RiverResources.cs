/*
 * Adds the river-exit block prefab and the blocks that may follow it.
 */
using UnityEngine;
[AddComponentMenu("Scripts/RoadBuilding/RiverResources")]
public class RiverResources : LevelResources
{
    public River RiverExit;
    public BlockBase[] AfterRiverExit;
}
