// Stand-in for UnityEngine.ParticleSystem (Unity engine): nothing is drawn; keeps whether it plays and how many particles it emitted.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float _startLifetime = 5f;

        internal bool Playing;
        internal int Emitted;

        public float startLifetime
        {
            get { return _startLifetime; }
            set { _startLifetime = value; }
        }

        // Plays this system and the ones below it, as Unity's Play() does.
        public void Play()
        {
            foreach (var system in gameObject.GetComponentsInChildren<ParticleSystem>(true))
                system.Playing = true;
        }

        public void Stop()
        {
            foreach (var system in gameObject.GetComponentsInChildren<ParticleSystem>(true))
                system.Playing = false;
        }

        public void Emit(int count)
        {
            if (count > 0)
                Emitted += count;
        }
    }
}
