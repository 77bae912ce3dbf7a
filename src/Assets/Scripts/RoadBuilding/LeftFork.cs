/*
 * Marker type; the canyon builders check for it to route mines leftward.
 */
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/LeftFork")]

public class LeftFork : CrossroadFork
{
}
