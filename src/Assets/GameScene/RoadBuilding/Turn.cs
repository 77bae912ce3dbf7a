/*
 * Turn road blocks built from a random prefab of type T in the level's turns; Awake measures the
 * arc radius from the exit anchor, and zone texturing works as in Threshold.
 */
using System.Linq;
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/Turn")]
public abstract class Turn : BlockBase
{
    public float TurnRadius { get; private set; }

    public static T BuildTurn<T>(CommonResources common, LevelResources level) where T : Turn
    {
        var block = Cache.Get<T>(level.Turns.OfType<T>().GetRandomItem());
        block.Build(common, level);
        return block;
    }

    protected override void Awake()
    {
        base.Awake();
        var exit = Transfer.ExitAnchor;
        var exitPosition = transform.InverseTransformPoint(exit.position);
        var exitDirection = transform.InverseTransformDirection(exit.forward);
        var chord = new Vector3(exitPosition.x, 0, exitPosition.z).magnitude;
        var angle = Vector3.Angle(Vector3.forward, new Vector3(exitDirection.x, 0, exitDirection.z));
        // A circular arc of angle θ has chord 2R·sin(θ/2): an exit at (10, 0, 10) facing right
        // gives chord 14.14 and θ 90°, so R = 14.14 / (2 · 0.707) = 10. Angles of 0.1° or less
        // give 0 instead of dividing by almost nothing.
        TurnRadius = angle > 0.1f ? chord / (2 * Mathf.Sin(angle * 0.5f * Mathf.Deg2Rad)) : 0;
    }

    protected override void SetZoneTexture(int index)
    {
        transform.Find(ModelTransformName + "/Mesh").GetComponent<Renderer>().material = ZonesResources.Instance.Canyons[index];
        var stones = GetComponentsInChildren<StoneDecoration>().Select(st => st.transform.Find(ModelTransformName).renderer);

        foreach (var rend in stones)
        {
            rend.material = ZonesResources.Instance.Canyons[index];
        }
    }
}
