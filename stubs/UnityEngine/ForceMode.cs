// Stand-in for UnityEngine.ForceMode (Unity engine): how Rigidbody.AddForce/AddTorque apply their amount.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse
    }
}
