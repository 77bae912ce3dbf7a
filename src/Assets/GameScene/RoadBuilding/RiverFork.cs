/*
 * Fork that splits into a coast exit and a river exit. A player entering the RiverExit place is
 * reported as a wrong turn.
 */
using System.Linq;
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/RiverFork")]
public class RiverFork : Fork
{
    protected override void Awake()
    {
        base.Awake();
        // Single throws unless exactly one transfer has each exit anchor name.
        CoastTransition = Transfers.Single((t) => t.ExitAnchor.name == "CoastExit");
        RiverTransition = Transfers.Single((t) => t.ExitAnchor.name == "RiverExit");

        // The Place must be a direct child named RiverExit, because FindChild does not search
        // deeper.
        RiverPlace = transform.FindChild("RiverExit").GetComponent<Place>();
        RiverPlace.TriggerEnter += (place, collider1) =>
            {
                if (Player.Instance.IsPlayerBody(collider1))
                {
                    DoWrongTurn(this, place);
                }
            };
    }

    public Place RiverPlace { get; private set; }

    // ReSharper disable once InconsistentNaming
    public Transition CoastTransition { get; private set; }
    // ReSharper disable once InconsistentNaming
    public Transition RiverTransition { get; private set; }

    protected override void SetZoneTexture(int index)
    {
        transform.Find(ModelTransformName + "/Mesh/object10").GetComponent<Renderer>().material = ZonesResources.Instance.Canyons[index];
    }
}
