/*
 * Prefab references that the intro level's road pieces draw on.
 */
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/IntroResources")]

public class IntroResources : LevelResources
{
    public Decoration Stalaktit;
    public Road Cave2Canyon;
    public FallingStone FallingStone;
}
