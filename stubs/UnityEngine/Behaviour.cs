// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool EnabledFlag = true;

        public bool enabled
        {
            get { return EnabledFlag; }
            set
            {
                if (EnabledFlag == value)
                    return;
                var wasLive = Engine.IsLive(this);
                EnabledFlag = value;
                Engine.EnabledChanged(this, wasLive);
            }
        }
    }
}
