/*
 * Places pickups on an up-turn piece: GetPickUpCount points 1.5 apart along z from 0.75, at xPos,
 * raised above height by a cubic.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/UpTurn")]

public class UpTurn : Turn
{
    const float dist = 1.5f;
    const float length = 30f;

    public override List<Vector3> GetPickUpPositions(float height, float xPos)
    {
        var count = GetPickUpCount();
        var list = new List<Vector3>(count);
        for (int i = 0; i < count; i++)
        {
            var d = dist*i+3/4f;
            // the descent of DownTurn read backwards: it rises by 10 over its 30 meters
            var u = length - d;
            // Worked: d = 0 gives u = 30, cubic -10, y = 0; d = 30 gives y = 10.
            var y = (7*Mathf.Pow(u, 3)-378*Mathf.Pow(u, 2)+290*u)/14250f + 10f;
            list.Add(new Vector3(xPos, height + y, d));
        }
        return list;
    }

    public override int GetPickUpCount()
    {
        return 20;
    }
}
