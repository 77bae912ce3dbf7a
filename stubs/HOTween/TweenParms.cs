// Stand-in for HOTween's TweenParms (HOTween tween library): the chained description of a tween - properties, ease, loops, callbacks.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> Properties = new List<KeyValuePair<string, object>>();
        internal EaseType EaseKind = EaseType.EaseOutQuad;
        internal int LoopCount = 1;
        internal LoopType LoopKind = LoopType.Restart;
        internal UpdateType UpdateKind = Holoville.HOTween.UpdateType.Update;
        internal string TweenId;
        internal TweenDelegate.TweenCallback Completed;
        internal TweenDelegate.TweenCallbackWParms CompletedWParms;
        internal object[] CompletedParms;

        // value: a float or int (tweened as float), Vector2, Vector3, Quaternion, Color or a PlugVector3Path.
        public TweenParms Prop(string propertyName, object value)
        {
            Properties.Add(new KeyValuePair<string, object>(propertyName, value));
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            EaseKind = easeType;
            return this;
        }

        // loops: how many times the tween plays (-1 = forever); Yoyo plays every odd loop backwards.
        public TweenParms Loops(int loops, LoopType loopType)
        {
            LoopCount = loops;
            LoopKind = loopType;
            return this;
        }

        public TweenParms Loops(int loops)
        {
            return Loops(loops, LoopType.Restart);
        }

        public TweenParms UpdateType(UpdateType updateType)
        {
            UpdateKind = updateType;
            return this;
        }

        public TweenParms Id(string id)
        {
            TweenId = id;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback function)
        {
            Completed = function;
            CompletedWParms = null;
            CompletedParms = null;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms function, params object[] funcParms)
        {
            Completed = null;
            CompletedWParms = function;
            CompletedParms = funcParms;
            return this;
        }
    }
}
