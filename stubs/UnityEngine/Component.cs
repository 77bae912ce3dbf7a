// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject with shortcuts to its siblings.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        internal bool Awoken;

        internal void Attach(GameObject owner)
        {
            _gameObject = owner;
        }

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public override string name
        {
            get { return _gameObject != null ? _gameObject.name : base.name; }
            set
            {
                if (_gameObject != null)
                    _gameObject.name = value;
                else
                    base.name = value;
            }
        }

        public bool CompareTag(string tag)
        {
            return _gameObject.CompareTag(tag);
        }

        public Component GetComponent(Type type)
        {
            return _gameObject.GetComponent(type);
        }

        public T GetComponent<T>() where T : Component
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return _gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return _gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return _gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public Collider collider
        {
            get { return _gameObject.collider; }
        }

        public Animation animation
        {
            get { return _gameObject.animation; }
        }

        public AudioSource audio
        {
            get { return _gameObject.audio; }
        }

        public Renderer renderer
        {
            get { return _gameObject.renderer; }
        }

        public ParticleSystem particleSystem
        {
            get { return _gameObject.particleSystem; }
        }

        public Camera camera
        {
            get { return _gameObject.camera; }
        }

        // Engine components copy their whole state on Instantiate; the references they hold are remapped.
        internal virtual void CopyFrom(Component source, Func<object, object> remap)
        {
            for (var type = GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly)
                        continue;
                    field.SetValue(this, remap(field.GetValue(source)));
                }
            }
        }

        // Called when the component is about to leave the world (destroyed or its scene unloaded).
        internal virtual void OnEngineDestroy()
        {
        }
    }
}
