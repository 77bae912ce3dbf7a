// Stand-in for UnityEngine.MonoBehaviour (Unity engine): the base of game scripts, with coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool Started;
        internal bool EnableSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutine.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Messages.Find(GetType(), methodName, value != null);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + name + "!");
                return null;
            }
            var args = method.GetParameters().Length == 1 ? new[] { value } : new object[0];
            var routine = (IEnumerator)method.Invoke(this, args);
            return Coroutine.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutine.Stop(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutine.Stop(this, null);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
