// Stand-in for UnityEngine.AnimationState (Unity engine): one named clip of an Animation with its layer, speed, wrap mode, time and weight.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        private readonly string _name;
        private readonly List<Transform> _mixingTransforms = new List<Transform>();
        private AnimationClip _clip;
        private float _fadeSpeed;
        private bool _stopWhenFaded;

        // Changes whenever the state is started or stopped, so a running advance can tell it was restarted.
        internal int Generation;
        internal float TargetWeight;

        internal AnimationState(string name)
        {
            _name = name;
            speed = 1f;
        }

        public string name
        {
            get { return _name; }
        }

        public AnimationClip clip
        {
            get { return _clip; }
        }

        public float length
        {
            get { return _clip != null ? _clip.length : 0f; }
        }

        public float speed { get; set; }

        public int layer { get; set; }

        public WrapMode wrapMode { get; set; }

        public float time { get; set; }

        public float weight { get; set; }

        public bool enabled { get; set; }

        /// <summary>
        /// Only recorded: in Unity this limits the state to the given transform, and to its
        /// children when recursive is true. Here nothing is animated, so mixing has no effect and
        /// recursive is ignored.
        /// </summary>
        public void AddMixingTransform(Transform mix, bool recursive = true)
        {
            _mixingTransforms.Add(mix);
        }

        internal void Reset(AnimationClip clip)
        {
            Halt();
            _clip = clip;
            _mixingTransforms.Clear();
            speed = 1f;
            layer = 0;
            wrapMode = WrapMode.Default;
        }

        // Stopped and rewound.
        internal void Halt()
        {
            enabled = false;
            time = 0f;
            weight = 0f;
            TargetWeight = 0f;
            _fadeSpeed = 0f;
            _stopWhenFaded = false;
            Generation++;
        }

        internal void FadeTo(float target, float fadeLength, bool stopWhenFaded)
        {
            TargetWeight = target;
            _stopWhenFaded = stopWhenFaded;
            if (fadeLength <= 0f)
            {
                weight = target;
                _fadeSpeed = 0f;
                if (stopWhenFaded && target <= 0f)
                    Halt();
                return;
            }
            _fadeSpeed = Math.Abs(target - weight) / fadeLength;
        }

        internal void UpdateFade(float deltaTime)
        {
            if (_fadeSpeed <= 0f)
                return;
            var step = _fadeSpeed * deltaTime;
            if (Math.Abs(TargetWeight - weight) <= step)
            {
                weight = TargetWeight;
                _fadeSpeed = 0f;
                if (_stopWhenFaded && weight <= 0f)
                    Halt();
            }
            else
                weight += weight < TargetWeight ? step : -step;
        }

        // Once (Default, Clamp) clips stop at their end; Loop, PingPong and ClampForever go on.
        internal bool Ends(float newTime)
        {
            // WrapMode.Default counts as Once here and stops at the clip's end, while Unity takes
            // the repeat mode from the Animation's or the clip's wrap mode.
            if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever)
                return false;
            return speed >= 0f ? newTime >= length : newTime <= 0f;
        }

        internal AnimationState Copy(Func<object, object> remap)
        {
            var copy = new AnimationState(_name);
            copy._clip = _clip;
            foreach (var mix in _mixingTransforms)
                copy._mixingTransforms.Add((Transform)remap(mix));
            copy._fadeSpeed = _fadeSpeed;
            copy._stopWhenFaded = _stopWhenFaded;
            copy.TargetWeight = TargetWeight;
            copy.speed = speed;
            copy.layer = layer;
            copy.wrapMode = wrapMode;
            copy.time = time;
            copy.weight = weight;
            copy.enabled = enabled;
            return copy;
        }
    }
}
