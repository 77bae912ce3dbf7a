/*
 * Adds nothing to CrossroadFork; it exists as its own component type for right forks.
 */
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/RightFork")]
public class RightFork : CrossroadFork
{
    
}
