/*
 * Marker component: a collider counts as solid exactly when its game object carries a Solid.
 */
using UnityEngine;
[RequireComponent(typeof(Collider))]
[AddComponentMenu("Scripts/RoadBuilding/Solid")]
public class Solid : MonoBehaviour
{
    public static bool IsSolid(Collider collider)
    {
        return collider.GetComponent<Solid>() != null;
    }
}
