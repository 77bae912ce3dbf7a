// Stand-in for UnityEngine.Projector (Unity engine): projects nothing; keeps its field of view.
namespace UnityEngine
{
    public class Projector : Behaviour
    {
        private float _fieldOfView = 60f;

        public float fieldOfView
        {
            get { return _fieldOfView; }
            set { _fieldOfView = value; }
        }
    }
}
