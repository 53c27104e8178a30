// Stand-in for Unity's message dispatch (Unity engine, internal): finds a method by name on a Behaviour's type (public or
// private, also declared by a base class) and calls it; exceptions are logged and the frame goes on, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> noArgs = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> upToOneArg = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        // The most derived method of that name taking no parameters (or, with oneParameterToo, at most one).
        internal static MethodInfo Find(Type type, string name, bool oneParameterToo)
        {
            Dictionary<KeyValuePair<Type, string>, MethodInfo> cache = oneParameterToo ? upToOneArg : noArgs;
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo found;
            if (cache.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 || (oneParameterToo && n == 1)) { found = m; break; }
                }
            }
            cache[key] = found;
            return found;
        }

        // Calls a parameterless message; false when the type has none.
        internal static bool Call(Behaviour b, string name)
        {
            object result;
            return Call(b, name, out result);
        }

        internal static bool Call(Behaviour b, string name, out object result)
        {
            result = null;
            MethodInfo m = Find(b.GetType(), name, false);
            if (m == null) return false;
            try { result = m.Invoke(b, null); }
            catch (Exception e) { Engine.Report(e); }
            return true;
        }

        // SendMessage to every Behaviour (enabled or not) of one active GameObject; true when at least one had the method.
        internal static bool SendToObject(GameObject go, string name, object value)
        {
            bool received = false;
            if (!go.activeInHierarchy) return false;
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.destroyed) continue;
                MethodInfo m = Find(b.GetType(), name, true);
                if (m == null) continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    object arg = value;
                    if (arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
                    args = new object[] { arg };
                }
                try { m.Invoke(b, args); }
                catch (Exception e) { Engine.Report(e); }
            }
            return received;
        }
    }
}
