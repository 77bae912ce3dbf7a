// Stand-in for the Unity player itself: the frame loop, script lifecycle and scene loading, driven by a host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        private static readonly List<KeyValuePair<Object, float>> PendingDestroys = new List<KeyValuePair<Object, float>>();
        private static string _pendingLevel;
        private static bool _inFrame;
        private static float _fixedTime;
        private static bool _purge;

        // While positive (a scene is built, a prefab copied), Awake and OnEnable are held back.
        internal static int Deferring;

        // Errors and exceptions logged since the last Reset (the host and the tests read them).
        public static readonly List<string> Errors = new List<string>();

        // Per-frame updates of plug-ins (tweens): scaled and unscaled delta time.
        internal static event Action<float, float> Tick;

        public static void RegisterScene(string name, Action build)
        {
            Scenes[name] = build;
        }

        // Runs one frame of the given unscaled length.
        public static void Step(float deltaTime)
        {
            _inFrame = true;
            Time.Advance(deltaTime);
            StartPass();
            _fixedTime += Time.deltaTime;
            var steps = 0;
            // At most five fixed steps run in one frame, and any time left over after the fifth is
            // dropped; Unity limits the catch-up through Time.maximumDeltaTime rather than by a
            // count of steps.
            while (_fixedTime >= Time.fixedDeltaTime && steps < 5)
            {
                _fixedTime -= Time.fixedDeltaTime;
                steps++;
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            if (steps == 5)
                _fixedTime = 0f;
            Broadcast("Update");
            Coroutine.Resume(false);
            Animation.AdvanceAll(Time.deltaTime);
            AudioSource.AdvanceAll(Time.unscaledDeltaTime);
            if (Tick != null)
            {
                try
                {
                    Tick(Time.deltaTime, Time.unscaledDeltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            Broadcast("LateUpdate");
            Coroutine.Resume(true);
            Input.EndFrame();
            ProcessDestroys();
            _inFrame = false;
            if (_pendingLevel != null)
            {
                var level = _pendingLevel;
                _pendingLevel = null;
                LoadNow(level);
            }
        }

        // Sends a message to every live script (OnApplicationPause, OnApplicationQuit ...).
        public static void Broadcast(string message, object value)
        {
            foreach (var mb in Behaviours.ToArray())
            {
                if (IsLive(mb))
                    Messages.Send(mb, message, value, true);
            }
        }

        private static void Broadcast(string message)
        {
            foreach (var mb in Behaviours.ToArray())
            {
                if (mb.Started && IsLive(mb))
                    Messages.Send(mb, message, null, false);
            }
        }

        private static void StartPass()
        {
            foreach (var mb in Behaviours.ToArray())
            {
                if (!mb.Started && IsLive(mb))
                {
                    mb.Started = true;
                    Messages.Send(mb, "Start", null, false);
                }
            }
        }

        internal static bool IsLive(Behaviour b)
        {
            return !b.IsDestroyed && b.Awoken && b.EnabledFlag && b.gameObject.activeInHierarchy;
        }

        internal static void RequestLoad(string name)
        {
            if (_inFrame)
                _pendingLevel = name;
            else
                LoadNow(name);
        }

        private static void LoadNow(string name)
        {
            Action build;
            if (!Scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var go in Objects.ToArray())
            {
                if (!go.IsDestroyed && go.transform.parent == null && !go.KeepOnLoad)
                    DestroyNow(go);
            }
            Application.LoadedLevel = name;
            Deferring++;
            try
            {
                build();
            }
            finally
            {
                Deferring--;
            }
            foreach (var go in Objects.ToArray())
            {
                if (!go.IsDestroyed && go.activeInHierarchy)
                    Activate(go);
            }
        }

        // Destroys every object, kept ones too, and starts time again (between tests).
        public static void Reset()
        {
            foreach (var go in Objects.ToArray())
            {
                if (!go.IsDestroyed && go.transform.parent == null)
                    DestroyNow(go);
            }
            Objects.Clear();
            Behaviours.Clear();
            PendingDestroys.Clear();
            Coroutine.Running.Clear();
            _pendingLevel = null;
            _fixedTime = 0f;
            Time.Reset();
            Input.Reset();
            AudioListener.pause = false;
            Errors.Clear();
        }

        internal static List<KeyValuePair<GameObject, bool>> ActiveSnapshot(GameObject root)
        {
            var list = new List<KeyValuePair<GameObject, bool>>();
            Snapshot(root.transform, list);
            return list;
        }

        private static void Snapshot(Transform t, List<KeyValuePair<GameObject, bool>> list)
        {
            list.Add(new KeyValuePair<GameObject, bool>(t.gameObject, t.gameObject.activeInHierarchy));
            foreach (var child in t.Children)
                Snapshot(child, list);
        }

        internal static void ApplyActivation(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var pair in before)
            {
                var go = pair.Key;
                if (go.IsDestroyed)
                    continue;
                var now = go.activeInHierarchy;
                if (now == pair.Value)
                    continue;
                if (now)
                    Activate(go);
                else
                    Deactivate(go);
            }
        }

        internal static void ActivateTree(GameObject root)
        {
            foreach (var pair in ActiveSnapshot(root))
            {
                if (pair.Value)
                    Activate(pair.Key);
            }
        }

        private static void Activate(GameObject go)
        {
            if (Deferring > 0)
                return;
            foreach (var c in go.Components.ToArray())
            {
                if (c.IsDestroyed || !go.activeInHierarchy)
                    continue;
                var mb = c as MonoBehaviour;
                if (!c.Awoken)
                {
                    c.Awoken = true;
                    if (mb != null)
                        Messages.Send(mb, "Awake", null, false);
                }
                if (mb != null && mb.EnabledFlag && !mb.EnableSent && !mb.IsDestroyed && go.activeInHierarchy)
                {
                    mb.EnableSent = true;
                    Messages.Send(mb, "OnEnable", null, false);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (var c in go.Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.EnableSent)
                {
                    mb.EnableSent = false;
                    Messages.Send(mb, "OnDisable", null, false);
                }
            }
            Coroutine.StopAll(go);
        }

        internal static void ComponentAdded(Component component)
        {
            var mb = component as MonoBehaviour;
            if (mb != null)
                Behaviours.Add(mb);
            if (Deferring == 0 && component.gameObject.activeInHierarchy)
                Activate(component.gameObject);
        }

        internal static void EnabledChanged(Behaviour behaviour, bool wasLive)
        {
            var mb = behaviour as MonoBehaviour;
            if (mb == null || !mb.Awoken || mb.IsDestroyed || !mb.gameObject.activeInHierarchy)
                return;
            if (mb.EnabledFlag && !mb.EnableSent)
            {
                mb.EnableSent = true;
                Messages.Send(mb, "OnEnable", null, false);
            }
            else if (!mb.EnabledFlag && mb.EnableSent)
            {
                mb.EnableSent = false;
                Messages.Send(mb, "OnDisable", null, false);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            PendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroys()
        {
            if (PendingDestroys.Count > 0)
            {
                var due = PendingDestroys.Where(p => p.Value <= Time.time).ToArray();
                PendingDestroys.RemoveAll(p => p.Value <= Time.time);
                foreach (var pair in due)
                {
                    if (!pair.Key.IsDestroyed)
                        DestroyNow(pair.Key);
                }
            }
            if (_purge)
            {
                _purge = false;
                Objects.RemoveAll(o => o.IsDestroyed);
                Behaviours.RemoveAll(b => b.IsDestroyed);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            var component = obj as Component;
            if (go != null)
            {
                var tree = ActiveSnapshot(go);
                foreach (var pair in tree)
                    Deactivate(pair.Key);
                foreach (var pair in tree)
                {
                    foreach (var c in pair.Key.Components.ToArray())
                        DestroyComponent(c);
                }
                foreach (var pair in tree)
                {
                    pair.Key.IsDestroyed = true;
                    Coroutine.StopAll(pair.Key);
                }
                var parent = go.transform.parent;
                if (parent != null)
                    parent.Children.Remove(go.transform);
                _purge = true;
            }
            else if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                DestroyComponent(component);
                component.gameObject.Components.Remove(component);
                _purge = true;
            }
            else
                obj.IsDestroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.IsDestroyed)
                return;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.EnableSent)
                {
                    mb.EnableSent = false;
                    Messages.Send(mb, "OnDisable", null, false);
                }
                if (mb.Awoken)
                    Messages.Send(mb, "OnDestroy", null, false);
                Coroutine.Stop(mb, null);
            }
            c.OnEngineDestroy();
            c.IsDestroyed = true;
        }
    }
}
