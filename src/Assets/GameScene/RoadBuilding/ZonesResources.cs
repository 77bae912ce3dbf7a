/*
 * Scene-wide store of zone material arrays, found lazily with FindObjectOfType; blocks pick a
 * material by zone texture index, for example Canyons[index].
 */
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/ZonesResources")]
public class ZonesResources : MonoBehaviour
{
    private static ZonesResources _instance;

    public static ZonesResources Instance
    {
        get
        {
            // Unity's == null is also true once the object is destroyed, so a new scene's instance
            // is looked up again.
            if (_instance == null)
            {
                _instance = (ZonesResources)FindObjectOfType(typeof(ZonesResources));
            }
            return _instance;
        }
    }

    public Material[] Canyons;
    public Material[] Mines;
    public Material[] Overhangs;
    public Material[] Canyon2Mines;
    public Material[] Canyon2NextMines;
    public Material[] Mines2NextCanyon;
}
