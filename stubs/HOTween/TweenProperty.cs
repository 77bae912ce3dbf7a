// Stand-in for HOTween's property plug-ins (HOTween tween library): one field or property of the target, read and set by reflection.
using System;
using System.Reflection;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    internal sealed class TweenProperty
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly string _name;
        private readonly object _target;
        private readonly PropertyInfo _property;
        private readonly FieldInfo _field;
        private readonly object _start;
        private readonly object _end;
        private readonly PlugVector3Path _path;

        private TweenProperty(string name, object target, PropertyInfo property, FieldInfo field, object start, object end, PlugVector3Path path)
        {
            _name = name;
            _target = target;
            _property = property;
            _field = field;
            _start = start;
            _end = end;
            _path = path;
        }

        internal string Name
        {
            get { return _name; }
        }

        // Finds the member on the target and reads its start value; null (with a warning) when it can't be tweened.
        internal static TweenProperty Create(object target, string name, object value)
        {
            PropertyInfo property = null;
            FieldInfo field = null;
            for (var type = target.GetType(); type != null && property == null && field == null; type = type.BaseType)
            {
                property = type.GetProperty(name, Flags);
                if (property != null && (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0))
                {
                    property = null;
                }
                if (property == null)
                {
                    field = type.GetField(name, Flags);
                    if (field != null && (field.IsInitOnly || field.IsLiteral))
                    {
                        field = null;
                    }
                }
            }
            if (property == null && field == null)
            {
                Debug.LogWarning("HOTween: " + target.GetType().Name + " has no writable property or field \"" + name + "\" to tween");
                return null;
            }
            var memberType = property != null ? property.PropertyType : field.FieldType;
            var path = value as PlugVector3Path;
            object end = null;
            if (path != null)
            {
                if (memberType != typeof(Vector3) || !path.IsValid)
                {
                    path = null;
                }
            }
            else
            {
                end = Convert(value, memberType);
            }
            if (path == null && end == null)
            {
                Debug.LogWarning("HOTween: can't tween " + target.GetType().Name + "." + name + " (" + memberType.Name + ") to " + value);
                return null;
            }
            object start;
            try
            {
                start = property != null ? property.GetValue(target, null) : field.GetValue(target);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            return new TweenProperty(name, target, property, field, start, end, path);
        }

        // The end value as the member's type, or null when the member's type can't be tweened to it.
        private static object Convert(object value, Type memberType)
        {
            if (value == null)
            {
                return null;
            }
            if (memberType == typeof(float))
            {
                if (value is float || value is int || value is double || value is long)
                {
                    return System.Convert.ToSingle(value);
                }
                return null;
            }
            if (memberType == typeof(Vector3))
            {
                if (value is Vector3)
                {
                    return value;
                }
                if (value is Vector2)
                {
                    return (Vector3)(Vector2)value;
                }
                return null;
            }
            if (memberType == typeof(Vector2))
            {
                if (value is Vector2)
                {
                    return value;
                }
                if (value is Vector3)
                {
                    return (Vector2)(Vector3)value;
                }
                return null;
            }
            if (memberType == typeof(Quaternion) && value is Quaternion)
            {
                return value;
            }
            if (memberType == typeof(Color) && value is Color)
            {
                return value;
            }
            // Only float, Vector3, Vector2, Quaternion and Color members can be tweened here, and
            // any other member type gets the warning above. HOTween also has plug-ins for other
            // types, such as int, string and Rect.
            return null;
        }

        // Sets the member to its value at the given progress: 0 is the start value, 1 the end value.
        internal void Apply(float progress, EaseType ease)
        {
            object value;
            if (_path != null)
            {
                value = _path.GetPoint(Easing.Evaluate(_path.Ease, progress));
            }
            else
            {
                var t = Easing.Evaluate(ease, progress);
                if (_end is float)
                {
                    var from = (float)_start;
                    value = from + ((float)_end - from) * t;
                }
                else if (_end is Vector3)
                {
                    value = Vector3.Lerp((Vector3)_start, (Vector3)_end, t);
                }
                else if (_end is Vector2)
                {
                    value = Vector2.Lerp((Vector2)_start, (Vector2)_end, t);
                }
                else if (_end is Quaternion)
                {
                    value = Quaternion.Slerp((Quaternion)_start, (Quaternion)_end, t);
                }
                else
                {
                    value = Color.Lerp((Color)_start, (Color)_end, t);
                }
            }
            if (_property != null)
            {
                _property.SetValue(_target, value, null);
            }
            else
            {
                _field.SetValue(_target, value);
            }
        }
    }
}
