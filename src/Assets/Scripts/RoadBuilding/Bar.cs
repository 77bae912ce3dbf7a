/*
 * Builds a cached bar decoration for a mine level and, when its model has lamp places, hangs one
 * lamp at a randomly chosen place.
 */
using UnityEngine;
using System.Linq;

[AddComponentMenu("Scripts/RoadBuilding/Bar")]
public class Bar : Decoration 
{
    /// <summary>
    /// Takes a random bar from the level's list out of the shared cache and enables it before Init.
    /// </summary>
    public static Bar BuildBar(MinesResources level)
	{				
        Bar res = _cache.Get<Bar>(level.Bars.GetRandomItem());
        res.Enabled = true;
        res.Init(level);	
        return res;
	}
    
    private void Init(MinesResources level)
    {
        Transform[] decorationPlaces    = transform.FindChildsRecursively("LampPlace").ToArray();
        // Bars without a LampPlace child get no lamp.
        if (decorationPlaces.Length>0)
        {
            Transform decorationPlace       = decorationPlaces.GetRandomItem();
            Lamp decoration                       = Lamp.BuildLamp(level);
            decoration.transform.parent     = transform;
            decoration.transform.position   = decorationPlace.position;
        }
    }
}
