// Stand-in for UnityEngine.Object (Unity engine): names, instantiation, destruction and Unity's fake null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id;
        private string _name;

        internal bool IsDestroyed;

        public Object()
        {
            _id = ++_nextId;
            _name = string.Empty;
        }

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int GetInstanceID()
        {
            return _id;
        }

        internal static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.IsDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            var aNull = IsNull(a);
            var bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public override bool Equals(object other)
        {
            if (!ReferenceEquals(other, null) && !(other is Object))
                return false;
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return _id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, t =>
                {
                    t.position = position;
                    t.rotation = rotation;
                });
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target))
                return;
            var go = target as GameObject;
            if (go == null && target is Component)
                go = ((Component)target).gameObject;
            if (go != null)
                go.transform.root.gameObject.KeepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Engine.Objects.ToArray())
            {
                if (IsNull(go) || !go.activeInHierarchy)
                    continue;
                // Asking for Object itself gives only the active GameObjects and none of their
                // components, unlike Unity, which returns components and assets too.
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    found.Add(go);
                    continue;
                }
                foreach (var c in go.Components)
                {
                    if (type.IsInstanceOfType(c) && !IsNull(c))
                        found.Add(c);
                }
            }
            return found.ToArray();
        }
    }
}
