/*
 * Downhill turn whose 20 pickup positions follow a cubic curve along z.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/DownTurn")]

public class DownTurn : Turn
{
    const float dist = 1.5f;
    public override List<Vector3> GetPickUpPositions(float height, float xPos)
    {
        var count = GetPickUpCount();
        var list = new List<Vector3>(count);
        for (int i = 0; i < count; i++)
        {
            // Points are spaced 1.5 apart from z=0.75. The last point, at z=29.25, sits about 9.8
            // below height.
            var d = dist*i+3/4f;
            var y = (7*Mathf.Pow(d, 3)-378*Mathf.Pow(d, 2)+290*d)/14250f;
            list.Add(new Vector3(xPos, height + y, d));
        }
        return list;
    } 

    public override int GetPickUpCount()
    {
        return 20;
    }
}
