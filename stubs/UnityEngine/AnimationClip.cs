// Stand-in for UnityEngine.AnimationClip (Unity engine): a named clip with a length, a frame rate and events; no curves.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        private readonly float _length;

        internal readonly List<AnimationEvent> Events = new List<AnimationEvent>();

        // The host makes placeholder clips: a name and a length in seconds.
        public AnimationClip(string name, float length)
        {
            this.name = name;
            _length = length;
            frameRate = 30f;
        }

        public float length
        {
            get { return _length; }
        }

        public float frameRate { get; set; }

        public void AddEvent(AnimationEvent evt)
        {
            Events.Add(evt);
        }
    }
}
