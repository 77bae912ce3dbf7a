// Stand-in for UnityEngine.GameObject (Unity engine): components, hierarchical activity, tags, layers and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool ActiveSelfFlag = true;
        internal bool KeepOnLoad;
        private readonly Transform _transform;
        private string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform.Attach(this);
            Components.Add(_transform);
            Engine.Objects.Add(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// This stub keeps any int, unlike Unity, which logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return _tag; }
            // This stub stores any string, unlike Unity, which throws for a tag that is not
            // defined in the tag manager.
            set { _tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return _tag == tag;
        }

        public bool activeSelf
        {
            get { return ActiveSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!ActiveSelfFlag || IsDestroyed)
                    return false;
                var parent = _transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (ActiveSelfFlag == value)
                return;
            var before = Engine.ActiveSnapshot(this);
            ActiveSelfFlag = value;
            Engine.ApplyActivation(before);
        }

        public void SetActiveRecursively(bool state)
        {
            var before = Engine.ActiveSnapshot(this);
            SetFlagRecursively(_transform, state);
            Engine.ApplyActivation(before);
        }

        private static void SetFlagRecursively(Transform t, bool state)
        {
            t.gameObject.ActiveSelfFlag = state;
            foreach (var child in t.Children)
                SetFlagRecursively(child, state);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.Attach(this);
            Components.Add(component);
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var type in new[] { require.m_Type0, require.m_Type1 })
                {
                    if (type != null && GetComponent(type) == null && !type.IsAbstract)
                        AddComponent(type);
                }
            }
            Engine.ComponentAdded(component);
            return component;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in Components)
            {
                if (type.IsInstanceOfType(c) && !IsNull(c))
                    return c;
            }
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>() where T : Component
        {
            return Components.OfType<T>().Where(c => !IsNull(c)).ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return (T)GetComponentInChildren(typeof(T));
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentsInChildren(type, false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            Collect(_transform, type, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect(Transform t, Type type, bool includeInactive, List<Component> found)
        {
            var go = t.gameObject;
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (var c in go.Components)
            {
                if (type.IsInstanceOfType(c) && !IsNull(c))
                    found.Add(c);
            }
            foreach (var child in t.Children.ToArray())
                Collect(child, type, includeInactive, found);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            var received = false;
            foreach (var c in Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || IsNull(mb))
                    continue;
                if (Messages.Send(mb, methodName, value, value != null))
                    received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public ParticleSystem particleSystem
        {
            get { return GetComponent<ParticleSystem>(); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

    }
}
