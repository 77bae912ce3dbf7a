/*
 * Empty marker component; Threshold and Turn find it to retexture stones.
 */
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/StoneDecoration")]
public class StoneDecoration : MonoBehaviour
{
}
