// Stand-in for UnityEngine.Material (Unity engine): a named placeholder; nothing is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        // The host makes blank placeholder materials with a name.
        public Material(string name)
        {
            this.name = name;
        }
    }
}
