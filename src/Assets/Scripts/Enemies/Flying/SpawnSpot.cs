/*
 * Marks a spawn point for flying enemies; Flying.SetBlock reads and sets Occupied to spread
 * enemies across spots.
 */
using UnityEngine;

public class SpawnSpot : MonoBehaviour {    
    public string AnimationName = "Idle";

    public bool Occupied {
        get; 
        set;    
    }    
}
