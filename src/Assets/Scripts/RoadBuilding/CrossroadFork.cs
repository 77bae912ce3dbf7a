/*
 * Abstract fork with left and right exits, located by anchor name when the object wakes. Its
 * materials depend on which builder owns it.
 */
using System.Linq;
using UnityEngine;

public abstract class CrossroadFork : Fork
{
    protected override void Awake()
    {
        base.Awake();
        // Single throws unless exactly one transfer has each exit name.
        LeftTransition = Transfers.Single(t => t.ExitAnchor.name == "LeftExit");
        RightTransition = Transfers.Single(t => t.ExitAnchor.name == "RightExit");
    }

    protected CrossroadFork()
    {
    }

    public Transition LeftTransition { get; private set; }

    public Transition RightTransition { get; private set; }

    protected override void SetZoneTexture(int index) {
        var rend = transform.Find(ModelTransformName + "/Mesh").GetComponent<Renderer>();
        // Canyon builders get two materials and mines builders get three; other builders leave the
        // renderer unchanged.
        if (Builder is CanyonBuilder) {
            rend.materials = new [] {ZonesResources.Instance.Canyons[index], ZonesResources.Instance.Canyon2Mines[index]};
        } else if (Builder is MinesBuilder) {
            rend.materials = new [] {ZonesResources.Instance.Mines[index], ZonesResources.Instance.Canyons[index], ZonesResources.Instance.Canyon2Mines[index]};
        }
    }
}
