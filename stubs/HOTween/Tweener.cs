// Stand-in for HOTween's Tweener (HOTween tween library): one running tween of a target's properties, advanced every frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    /// <summary>
    /// Unlike HOTween's Tweener, this one has no Play, Pause, Restart or Kill of its own. It stops
    /// only through HOTween.Kill, the overwrite manager, a destroyed target, a property that
    /// throws, or reaching its end.
    /// </summary>
    public class Tweener
    {
        private readonly object _target;
        private readonly float _duration;
        private readonly List<TweenProperty> _properties = new List<TweenProperty>();
        private readonly EaseType _easeType;
        private readonly int _loops;
        private readonly LoopType _loopType;
        private readonly UpdateType _updateType;
        private readonly string _id;
        private readonly TweenDelegate.TweenCallback _onComplete;
        private readonly TweenDelegate.TweenCallbackWParms _onCompleteWParms;
        private readonly object[] _onCompleteParms;
        private double _elapsed;
        private bool _isComplete;

        internal bool Killed;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            _target = target;
            _duration = duration;
            _easeType = parms.EaseKind;
            _loops = parms.LoopCount == 0 ? 1 : parms.LoopCount;
            _loopType = parms.LoopKind;
            _updateType = parms.UpdateKind;
            _id = parms.TweenId;
            _onComplete = parms.Completed;
            _onCompleteWParms = parms.CompletedWParms;
            _onCompleteParms = parms.CompletedParms;
            foreach (var pair in parms.Properties)
            {
                var property = TweenProperty.Create(target, pair.Key, pair.Value);
                if (property != null)
                {
                    _properties.Add(property);
                }
            }
        }

        public bool isComplete
        {
            get { return _isComplete; }
        }

        // For a coroutine: yield return tweener.WaitForCompletion() resumes once the tween has ended.
        public IEnumerator WaitForCompletion()
        {
            while (IsAlive)
            {
                yield return null;
            }
        }

        internal object Target
        {
            get { return _target; }
        }

        internal string Id
        {
            get { return _id; }
        }

        internal bool IsAlive
        {
            get { return !_isComplete && !Killed; }
        }

        internal bool HasProperty(string name)
        {
            return _properties.Exists(p => p.Name == name);
        }

        // The overwrite manager: a newer tween took these properties over; a tween left with none stops.
        internal void RemoveProperties(IEnumerable<string> names)
        {
            foreach (var name in names)
            {
                _properties.RemoveAll(p => p.Name == name);
            }
            if (_properties.Count == 0)
            {
                Killed = true;
            }
        }

        internal IEnumerable<string> PropertyNames
        {
            get { return _properties.ConvertAll(p => p.Name); }
        }

        internal void Update(float scaledDelta, float unscaledDelta)
        {
            var unityObject = _target as UnityEngine.Object;
            if (!ReferenceEquals(unityObject, null) && unityObject == null)
            {
                Killed = true;
                return;
            }
            _elapsed += _updateType == UpdateType.TimeScaleIndependentUpdate ? unscaledDelta : scaledDelta;
            var finished = _duration <= 0f || (_loops > 0 && _elapsed >= _duration * (double)_loops);
            float progress;
            if (finished)
            {
                progress = _loopType == LoopType.Yoyo && _loops > 0 && _loops % 2 == 0 ? 0f : 1f;
            }
            else
            {
                if (_loops < 0)
                {
                    _elapsed %= 2.0 * _duration;
                }
                var loop = (long)Math.Floor(_elapsed / _duration);
                progress = (float)((_elapsed - loop * (double)_duration) / _duration);
                if (_loopType == LoopType.Yoyo && loop % 2 == 1)
                {
                    progress = 1f - progress;
                }
            }
            try
            {
                foreach (var property in _properties)
                {
                    property.Apply(progress, _easeType);
                }
            }
            catch (Exception e)
            {
                Log(e);
                Killed = true;
                return;
            }
            if (finished)
            {
                _isComplete = true;
                Complete();
            }
        }

        private void Complete()
        {
            try
            {
                if (_onComplete != null)
                {
                    _onComplete();
                }
                if (_onCompleteWParms != null)
                {
                    _onCompleteWParms(new TweenEvent(_onCompleteParms));
                }
            }
            catch (Exception e)
            {
                Log(e);
            }
        }

        private static void Log(Exception e)
        {
            var invocation = e as TargetInvocationException;
            UnityEngine.Debug.LogException(invocation != null && invocation.InnerException != null ? invocation.InnerException : e);
        }
    }
}
