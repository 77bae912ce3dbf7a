/*
 * Base component for a level's prefab arrays, which builders draw blocks from, plus the Zone
 * assigned to it.
 */
using UnityEngine;

public abstract class LevelResources : MonoBehaviour
{
    public Straight[] Straights;
    public Overhang[] Overhangs;
    public Threshold[] Thresholds;
    public Turn[] Turns;
    public Decoration[] Decorations;
    public Enemy[] Enemies;
    public Fork[] Forks;
    public Passage[] Passages;

    public Zone Zone { get; set; }
}
