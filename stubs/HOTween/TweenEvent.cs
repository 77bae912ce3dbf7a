// Stand-in for HOTween's TweenEvent and TweenDelegate (HOTween tween library): what an OnComplete callback receives.
namespace Holoville.HOTween
{
    /// <summary>
    /// Holds parms only, unlike HOTween's.
    /// </summary>
    public class TweenEvent
    {
        private readonly object[] _parms;

        internal TweenEvent(object[] parms)
        {
            _parms = parms;
        }

        public object[] parms
        {
            get { return _parms; }
        }
    }
}

namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();

        public delegate void TweenCallbackWParms(TweenEvent callbackData);
    }
}
