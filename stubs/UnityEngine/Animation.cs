// Stand-in for UnityEngine.Animation (Unity engine): named clip states on layers, played, cross-faded and queued on scaled time, firing clip events by SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// No curves are sampled: unlike Unity, playing a state moves no Transform, so only state
    /// times, weights, the queue and clip events change.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        private const int MaxWrapsPerFrame = 100;

        private static readonly List<Animation> All = new List<Animation>();

        private readonly List<AnimationState> _states = new List<AnimationState>();
        private readonly List<QueuedPlay> _queue = new List<QueuedPlay>();
        private AnimationClip _clip;
        private bool _playAutomatically = true;
        private bool _autoPlayPending = true;
        private bool _wasLive;

        private sealed class QueuedPlay
        {
            public AnimationState State;
            public float FadeLength;
            public PlayMode Mode;
        }

        private struct PendingEvent
        {
            public float At;
            public AnimationEvent Event;
        }

        public Animation()
        {
            All.Add(this);
        }

        public AnimationClip clip
        {
            get { return _clip; }
            set { _clip = value; }
        }

        public bool playAutomatically
        {
            get { return _playAutomatically; }
            set { _playAutomatically = value; }
        }

        public AnimationState this[string name]
        {
            get { return Find(name); }
        }

        public IEnumerator GetEnumerator()
        {
            return _states.ToArray().GetEnumerator();
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
            {
                Debug.LogError("AddClip: the clip to add as '" + newName + "' is null.");
                return;
            }
            var state = Find(newName);
            if (state == null)
            {
                state = new AnimationState(newName);
                _states.Add(state);
            }
            state.Reset(clip);
        }

        public bool Play()
        {
            if (_clip == null)
                return false;
            var state = StateOf(_clip);
            return Play(state.name);
        }

        public bool Play(string animation)
        {
            var state = Lookup(animation);
            if (state == null)
                return false;
            Begin(state, 0f, PlayMode.StopSameLayer, true);
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
        {
            var state = Lookup(animation);
            if (state == null)
                return;
            Begin(state, fadeLength, mode, true);
        }

        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
        {
            var state = Lookup(animation);
            if (state == null)
                return;
            _autoPlayPending = false;
            if (!state.enabled)
            {
                if (targetWeight <= 0f)
                    return;
                state.enabled = true;
                state.weight = 0f;
                state.Generation++;
            }
            state.FadeTo(targetWeight, fadeLength, false);
        }

        /// <summary>
        /// Unlike Unity, which takes QueueMode and PlayMode arguments and plays a queued copy of
        /// the state, this stub queues the state itself and returns it. The queued state starts
        /// once nothing else plays on its layer, and it stops only the same layer.
        /// </summary>
        public AnimationState PlayQueued(string animation)
        {
            return Enqueue(animation, 0f);
        }

        /// <summary>
        /// The fade is fixed at 0.3 seconds here, while Unity's CrossFadeQueued takes fadeLength,
        /// QueueMode and PlayMode arguments; queuing otherwise works as in PlayQueued.
        /// </summary>
        public AnimationState CrossFadeQueued(string animation)
        {
            return Enqueue(animation, 0.3f);
        }

        public void Stop()
        {
            _autoPlayPending = false;
            _queue.Clear();
            foreach (var state in _states)
                state.Halt();
        }

        public void Stop(string name)
        {
            _autoPlayPending = false;
            var state = Find(name);
            if (state == null)
                return;
            _queue.RemoveAll(q => q.State == state);
            state.Halt();
        }

        private AnimationState Find(string name)
        {
            foreach (var state in _states)
            {
                if (state.name == name)
                    return state;
            }
            return null;
        }

        private AnimationState Lookup(string name)
        {
            var state = Find(name);
            if (state == null)
                Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found on " + this.name + "!");
            return state;
        }

        // The state of the default clip; the default clip gets one if it has none yet.
        private AnimationState StateOf(AnimationClip clip)
        {
            var state = Find(clip.name);
            if (state != null && state.clip == clip)
                return state;
            foreach (var s in _states)
            {
                if (s.clip == clip)
                    return s;
            }
            AddClip(clip, clip.name);
            return Find(clip.name);
        }

        private AnimationState Enqueue(string animation, float fadeLength)
        {
            var state = Lookup(animation);
            if (state == null)
                return null;
            _autoPlayPending = false;
            var entry = new QueuedPlay();
            entry.State = state;
            entry.FadeLength = fadeLength;
            entry.Mode = PlayMode.StopSameLayer;
            _queue.Add(entry);
            StartQueued();
            return state;
        }

        // Starts a state: at once (fadeLength 0) or fading in while the others it stops fade out.
        private void Begin(AnimationState state, float fadeLength, PlayMode mode, bool dropQueued)
        {
            _autoPlayPending = false;
            var layer = state.layer;
            if (dropQueued)
                _queue.RemoveAll(q => mode == PlayMode.StopAll || q.State.layer == layer);
            foreach (var other in _states)
            {
                if (other == state || !other.enabled)
                    continue;
                if (mode == PlayMode.StopSameLayer && other.layer != layer)
                    continue;
                if (fadeLength > 0f)
                    other.FadeTo(0f, fadeLength, true);
                else
                    other.Halt();
            }
            if (!state.enabled)
            {
                state.enabled = true;
                state.weight = fadeLength > 0f ? 0f : 1f;
                state.Generation++;
            }
            state.FadeTo(1f, fadeLength, false);
        }

        // Queued plays start in order once nothing else plays on their layer.
        private void StartQueued()
        {
            while (_queue.Count > 0)
            {
                var next = _queue[0];
                foreach (var other in _states)
                {
                    if (other.enabled && other != next.State && (next.Mode == PlayMode.StopAll || other.layer == next.State.layer))
                        return;
                }
                if (next.State.enabled)
                    return;
                _queue.RemoveAt(0);
                Begin(next.State, next.FadeLength, next.Mode, false);
            }
        }

        // Moves every playing state of every live Animation on by the frame's scaled time.
        internal static void AdvanceAll(float deltaTime)
        {
            All.RemoveAll(a => a.IsDestroyed);
            foreach (var animation in All.ToArray())
            {
                var live = Engine.IsLive(animation);
                if (!live)
                {
                    if (animation._wasLive)
                        animation._autoPlayPending = true;
                    animation._wasLive = false;
                    continue;
                }
                animation._wasLive = true;
                if (animation._autoPlayPending)
                {
                    animation._autoPlayPending = false;
                    if (animation._playAutomatically && animation._clip != null)
                    {
                        animation.Play();
                        continue;
                    }
                }
                animation.Advance(deltaTime);
            }
        }

        private void Advance(float deltaTime)
        {
            foreach (var state in _states.ToArray())
            {
                if (!state.enabled)
                    continue;
                state.UpdateFade(deltaTime);
                if (!state.enabled)
                    continue;
                var generation = state.Generation;
                var before = state.time;
                var after = before + deltaTime * state.speed;
                state.time = after;
                var ends = state.Ends(after);
                if (ends)
                    after = state.speed >= 0f ? state.length : 0f;
                if (state.weight > 0f || state.TargetWeight > 0f)
                    FireEvents(state, before, after, ends, generation);
                if (IsDestroyed || state.Generation != generation || !state.enabled)
                    continue;
                if (ends)
                    state.Halt();
            }
            StartQueued();
        }

        // Sends every clip event whose time is passed from one state time to the next (the start included), in order, across loop wraps.
        private void FireEvents(AnimationState state, float before, float after, bool toEnd, int generation)
        {
            var clip = state.clip;
            if (clip == null || clip.Events.Count == 0 || after == before && !toEnd)
                return;
            var from = Math.Min(before, after);
            var to = Math.Max(before, after);
            var length = clip.length;
            var due = new List<PendingEvent>();
            var mode = state.wrapMode;
            var wraps = mode == WrapMode.Loop || mode == WrapMode.PingPong;
            if (!wraps || length <= 0f)
            {
                foreach (var e in clip.Events)
                {
                    if ((e.time <= length || length <= 0f) && Passed(e.time, before, after))
                        Add(due, e.time, e);
                }
            }
            else
            {
                var first = (int)Math.Floor(from / length);
                var last = (int)Math.Floor(to / length);
                if (last - first > MaxWrapsPerFrame)
                    last = first + MaxWrapsPerFrame;
                for (var cycle = first; cycle <= last; cycle++)
                {
                    var backward = mode == WrapMode.PingPong && (cycle & 1) == 1;
                    foreach (var e in clip.Events)
                    {
                        var at = cycle * length + (backward ? length - e.time : e.time);
                        if (Passed(at, before, after))
                            Add(due, at, e);
                    }
                }
            }
            if (due.Count == 0)
                return;
            due.Sort((a, b) => a.At.CompareTo(b.At));
            if (after < before)
                due.Reverse();
            foreach (var pending in due)
            {
                if (IsDestroyed || state.Generation != generation || !state.enabled)
                    return;
                Send(pending.Event);
            }
        }

        private static bool Passed(float at, float before, float after)
        {
            if (after >= before)
                return (at > before || at == before && before == 0f) && at <= after;
            return at < before && at >= after;
        }

        private static void Add(List<PendingEvent> due, float at, AnimationEvent e)
        {
            var pending = new PendingEvent();
            pending.At = at;
            pending.Event = e;
            due.Add(pending);
        }

        // Like SendMessage to the GameObject: each script's method gets the argument its parameter asks for.
        private void Send(AnimationEvent e)
        {
            if (string.IsNullOrEmpty(e.functionName))
                return;
            foreach (var component in gameObject.Components.ToArray())
            {
                var mb = component as MonoBehaviour;
                if (mb == null || IsNull(mb))
                    continue;
                var method = Messages.Find(mb.GetType(), e.functionName, true);
                if (method == null)
                    continue;
                // Unity hands the method the event's floatParameter, intParameter or
                // objectReferenceParameter. This stub's events carry only a string, so any other
                // value-type parameter gets its default (0 for int and float) and any other
                // reference type gets null.
                object value = null;
                var parameters = method.GetParameters();
                if (parameters.Length == 1)
                {
                    var type = parameters[0].ParameterType;
                    if (type.IsInstanceOfType(e))
                        value = e;
                    else if (type == typeof(string))
                        value = e.stringParameter;
                    else if (type.IsValueType)
                        value = Activator.CreateInstance(type);
                }
                Messages.Send(mb, e.functionName, value, true);
            }
        }

        // Instantiate: the copy gets its own states (same clips) and its own queue.
        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            base.CopyFrom(source, remap);
            var original = (Animation)source;
            _states.Clear();
            foreach (var state in original._states)
                _states.Add(state.Copy(remap));
            _queue.Clear();
            foreach (var entry in original._queue)
            {
                var copy = new QueuedPlay();
                copy.State = Find(entry.State.name);
                copy.FadeLength = entry.FadeLength;
                copy.Mode = entry.Mode;
                if (copy.State != null)
                    _queue.Add(copy);
            }
            _autoPlayPending = true;
            _wasLive = false;
        }

        internal override void OnEngineDestroy()
        {
            All.Remove(this);
        }
    }
}
