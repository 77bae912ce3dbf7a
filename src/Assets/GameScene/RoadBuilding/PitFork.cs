/*
 * Fork with top and bottom exits. Entering the Pit place as the player is reported as a wrong
 * turn, and zone texturing gives the single mesh a canyon material plus a canyon-to-mines
 * material.
 */
using System.Linq;
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/PitFork")]
public class PitFork : Fork
{
    public Place PitPlace { get; private set; }
    protected override void Awake()
    {
        base.Awake();
        // Single throws unless exactly one transfer has each exit anchor name, so the prefab needs
        // exactly one TopExit and one BottomExit.
        TopTransition = Transfers.Single((t) => t.ExitAnchor.name == "TopExit");
        BottomTransition = Transfers.Single((t) => t.ExitAnchor.name == "BottomExit");
        // FindChild looks only among direct children, so "Pit" must sit directly under the fork.
        PitPlace = transform.FindChild("Pit").GetComponent<Place>();
        PitPlace.TriggerEnter += (place, collider1) =>
            {
                if (Player.Instance.IsPlayerBody(collider1))
                {
                    DoWrongTurn(this, place);
                }
            };
    }

    // ReSharper disable once InconsistentNaming
    public Transition TopTransition { get; private set; }
    // ReSharper disable once InconsistentNaming
    public Transition BottomTransition { get; private set; }

    protected override void SetZoneTexture(int index)
    {
        var rend = transform.Find(ModelTransformName + "/Mesh").GetComponent<Renderer>();

        rend.materials = new[]
            {
                ZonesResources.Instance.Canyons[index],
                ZonesResources.Instance.Canyon2Mines[index]
            };
    }
}
