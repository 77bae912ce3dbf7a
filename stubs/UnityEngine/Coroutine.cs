// Stand-in for UnityEngine.Coroutine, YieldInstruction, WaitForSeconds and WaitForEndOfFrame (Unity engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> Running = new List<Coroutine>();

        private readonly MonoBehaviour _owner;
        private readonly IEnumerator _routine;
        private readonly string _methodName;
        private object _waitFor;
        private float _resumeTime;
        private int _resumeFrame;

        internal bool Finished;

        private Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            _owner = owner;
            _routine = routine;
            _methodName = methodName;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var coroutine = new Coroutine(owner, routine, methodName);
            // An owner that is inactive in the hierarchy gets a coroutine that is already
            // finished, and no error is logged; Unity logs an error and starts nothing.
            if (routine == null || !owner.gameObject.activeInHierarchy)
            {
                coroutine.Finished = true;
                return coroutine;
            }
            Running.Add(coroutine);
            coroutine.MoveNext();
            return coroutine;
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var c in Running)
            {
                if (c._owner == (object)owner && (methodName == null || c._methodName == methodName))
                    c.Finished = true;
            }
        }

        internal static void StopAll(GameObject go)
        {
            foreach (var c in Running)
            {
                if (c._owner.gameObject == (object)go)
                    c.Finished = true;
            }
        }

        private void MoveNext()
        {
            bool more;
            try
            {
                more = _routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || Finished)
            {
                Finished = true;
                return;
            }
            _waitFor = _routine.Current;
            _resumeFrame = Time.frameCount + 1;
            var seconds = _waitFor as WaitForSeconds;
            if (seconds != null)
                _resumeTime = Time.time + seconds.Seconds;
            var nested = _waitFor as IEnumerator;
            if (nested != null)
                _waitFor = Start(_owner, nested, null);
        }

        private bool Ready(bool endOfFrame)
        {
            if (_waitFor is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame)
                return false;
            var nested = _waitFor as Coroutine;
            if (nested != null)
                return nested.Finished;
            if (_waitFor is WaitForSeconds)
                return Time.time >= _resumeTime;
            return Time.frameCount >= _resumeFrame;
        }

        internal static void Resume(bool endOfFrame)
        {
            var pass = Running.ToArray();
            for (var round = 0; round < 8 && pass.Length > 0; round++)
            {
                var resumed = new HashSet<Coroutine>();
                foreach (var c in pass)
                {
                    if (c.Finished || Object.IsNull(c._owner) || !c._owner.gameObject.activeInHierarchy)
                    {
                        c.Finished = true;
                        continue;
                    }
                    if (c.Ready(endOfFrame))
                    {
                        c.MoveNext();
                        resumed.Add(c);
                    }
                }
                // A coroutine waiting on one that just finished resumes in the same frame, as in Unity.
                pass = Running.FindAll(c => !c.Finished && !resumed.Contains(c) && c._waitFor is Coroutine && ((Coroutine)c._waitFor).Finished).ToArray();
            }
            Running.RemoveAll(c => c.Finished);
        }
    }
}
