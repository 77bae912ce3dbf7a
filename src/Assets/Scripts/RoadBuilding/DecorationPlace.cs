/*
 * A marker component. GetPlaces returns every active instance on the container and on its
 * descendants.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/RoadBuilding/DecorationPlace")]

public class DecorationPlace : MonoBehaviour
{
    public static IEnumerable<DecorationPlace> GetPlaces(Transform container) {
        return container.GetComponentsInChildren<DecorationPlace>();
    }
}
