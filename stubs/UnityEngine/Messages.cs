// Stand-in for the Unity engine's script messages: methods found by name through reflection, as Unity calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> Cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        private static readonly object[] NoArguments = new object[0];

        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The most derived method of that name taking no argument, or (withArgument) one argument.
        internal static MethodInfo Find(Type type, string name, bool withArgument)
        {
            Dictionary<string, MethodInfo> methods;
            if (!Cache.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                Cache.Add(type, methods);
            }
            var key = withArgument ? name + "/1" : name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var method in t.GetMethods(Flags))
                {
                    if (method.Name != name || method.IsGenericMethodDefinition)
                        continue;
                    var count = method.GetParameters().Length;
                    if (count == 0 && found == null)
                        found = method;
                    if (count == 1 && withArgument)
                    {
                        found = method;
                        break;
                    }
                }
            }
            methods.Add(key, found);
            return found;
        }

        // Calls the message on the behaviour; returns whether it has such a method.
        internal static bool Send(MonoBehaviour target, string name, object value, bool withArgument)
        {
            var method = Find(target.GetType(), name, withArgument);
            if (method == null)
                return false;
            var args = NoArguments;
            var parameters = method.GetParameters();
            if (parameters.Length == 1)
            {
                if (value != null && !parameters[0].ParameterType.IsInstanceOfType(value))
                {
                    method = Find(target.GetType(), name, false);
                    if (method == null)
                        return false;
                }
                else
                    args = new[] { value };
            }
            try
            {
                var result = method.Invoke(target, args);
                var routine = result as IEnumerator;
                if (routine != null)
                    target.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }
}
