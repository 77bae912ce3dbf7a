/*
 * Lays out pickup positions along a left-curving arc of radius TurnRadius, offset sideways by xPos
 * at a fixed height.
 */
using System.Collections.Generic;
using UnityEngine;
[AddComponentMenu("Scripts/RoadBuilding/LeftTurn")]
public class LeftTurn : Turn
{
    private const float dist = 1.5f;

    public override List<Vector3> GetPickUpPositions(float height, float xPos)
    {
        int count = GetPickUpCount();
        List<Vector3> pickUpList = new List<Vector3>(count);

        for (int i = 0; i < count; i++)
        {
            // Pickups are dist degrees apart, shifted half a step, so index 0 sits at 0.75°; x =
            // R·cos − R starts near 0 and grows negative, bending left.
            float angle = Mathf.Deg2Rad * i * dist + (Mathf.Deg2Rad * dist / 2);
            float x = TurnRadius * Mathf.Cos(angle) - TurnRadius;
            float z = TurnRadius * Mathf.Sin(angle);
            pickUpList.Add(new Vector3(x + xPos, height, z));
        }

        return pickUpList;
    }

    public override int GetPickUpCount()
    {
        // For example, with TurnRadius 10 and BlockWidth 2: 2π·10/2/1.5 ≈ 20.9, which rounds up to
        // 21.
        return Mathf.CeilToInt(2 * Mathf.PI * TurnRadius / LoadingScreen.BlockWidth / dist);
    }
}
