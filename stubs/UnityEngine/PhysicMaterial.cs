// Stand-in for UnityEngine.PhysicMaterial (Unity engine): a surface material asset; the game only holds a reference to one.
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
    }
}
