// Stand-in for UnityEngine.Gizmos (Unity engine): editor drawing; there is no editor, so nothing is drawn.
namespace UnityEngine
{
    public sealed class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
