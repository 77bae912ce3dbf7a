// Stand-in for HOTween (HOTween tween library): creates, kills and advances the tweens, once per engine frame.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
    public static class HOTween
    {
        private static readonly List<Tweener> Tweens = new List<Tweener>();
        private static bool _overwriteManager;

        static HOTween()
        {
            Engine.Tick += Update;
        }

        public static Tweener To(object target, float duration, string propertyName, object endValue)
        {
            return To(target, duration, new TweenParms().Prop(propertyName, endValue));
        }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var unityObject = target as Object;
            if (ReferenceEquals(target, null) || (!ReferenceEquals(unityObject, null) && unityObject == null))
            {
                Debug.LogWarning("HOTween: can't tween a missing target");
                var dead = new Tweener(new object(), duration, new TweenParms());
                dead.Killed = true;
                return dead;
            }
            var tweener = new Tweener(target, duration, parms);
            if (_overwriteManager)
            {
                var names = new List<string>(tweener.PropertyNames);
                foreach (var other in Tweens)
                {
                    if (other.IsAlive && ReferenceEquals(other.Target, target) && names.Exists(other.HasProperty))
                    {
                        other.RemoveProperties(names);
                    }
                }
            }
            Tweens.Add(tweener);
            return tweener;
        }

        // When on, a new tween of a target's property takes that property over from older tweens of the target.
        public static void EnableOverwriteManager()
        {
            _overwriteManager = true;
        }

        /// <summary>
        /// HOTween's Kill returns how many tweens it stopped, but this one returns nothing and only
        /// flags the tweens, which leave the list on the next tick.
        /// </summary>
        public static void Kill(object target)
        {
            foreach (var tweener in Tweens)
            {
                if (ReferenceEquals(tweener.Target, target))
                {
                    tweener.Killed = true;
                }
            }
        }

        public static void Kill(string id)
        {
            foreach (var tweener in Tweens)
            {
                if (id != null && tweener.Id == id)
                {
                    tweener.Killed = true;
                }
            }
        }

        public static bool IsLinkedTo(object target)
        {
            return Tweens.Exists(t => t.IsAlive && ReferenceEquals(t.Target, target));
        }

        private static void Update(float scaledDelta, float unscaledDelta)
        {
            foreach (var tweener in Tweens.ToArray())
            {
                if (tweener.IsAlive)
                {
                    tweener.Update(scaledDelta, unscaledDelta);
                }
            }
            Tweens.RemoveAll(t => !t.IsAlive);
        }
    }
}
