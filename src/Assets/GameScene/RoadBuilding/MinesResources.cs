/*
 * Adds mines-only prefabs: Bars, a Lamp, Stalaktit and Railway.
 */
using UnityEngine;
[AddComponentMenu("Scripts/RoadBuilding/MinesResources")]
public class MinesResources : LevelResources
{
    public Decoration[] Bars;
    public Lamp Lamp;
    public Decoration Stalaktit;
    public Decoration Railway;
}
