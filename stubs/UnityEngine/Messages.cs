// Stand-in of the Unity engine (not rebuilt): how the engine calls a script's messages (Awake, Update,
// SendMessage...) by name, public or private, as Unity does; an exception is logged and the game goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Assembly engine = typeof(Messages).Assembly;

        // The most derived method of that name and parameter count (-1: any) among the game's own classes.
        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            (Type, string, int) key = (type, name, parameters);
            MethodInfo found;
            if (cache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t.Assembly != engine && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && (parameters < 0 || m.GetParameters().Length == parameters)) { found = m; break; }
            cache[key] = found;
            return found;
        }

        internal static bool Has(Type type, string name) { return Find(type, name, 0) != null; }

        internal static object Call(Object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            if (m == null) return null;
            object result = Invoke(target, m, null);
            IEnumerator routine = result as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            if (routine != null && mb != null && !mb.destroyed) mb.StartCoroutine(routine);
            return result;
        }

        internal static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // SendMessage: every script of the object with a method of that name taking nothing or the value.
        internal static bool Send(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                MethodInfo m = Find(mb.GetType(), name, 1);
                if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                {
                    Invoke(mb, m, new[] { value });
                    received = true;
                    continue;
                }
                m = Find(mb.GetType(), name, 0);
                if (m == null) continue;
                Invoke(mb, m, null);
                received = true;
            }
            return received;
        }
    }
}
