// Stand-in for Unity's Instantiate (Unity engine, internal): clones a GameObject hierarchy (or an asset). Each component's
// fields are copied (a stand-in's all, a game script's serialized ones; a script's other fields keep their initial values);
// arrays, Lists and [Serializable] classes are copied by value; references to objects inside the cloned hierarchy point at
// the clones, references outside stay. The clone gets Awake/OnEnable at once when it is active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        sealed class RefComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefComparer());
            GameObject srcRoot = original as GameObject;
            if (srcRoot == null && original is Component) srcRoot = ((Component)original).gameObject;

            if (srcRoot == null)
            {
                Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = asset;
                CopyFields(original, asset, map, 0);
                asset.name = original.name + "(Clone)";
                return asset;
            }

            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcRoot, map, pairs);
            root.name = srcRoot.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                Behaviour sb = p.Key as Behaviour;
                if (sb != null) ((Behaviour)p.Value).enabledField = sb.enabledField;
                CopyFields(p.Key, p.Value, map, 0);
            }

            Transform src = srcRoot.transform, t = root.transform;
            Vector3 worldPos = src.position;
            Quaternion worldRot = src.rotation;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent == null || worldSpace)
            {
                t.position = worldPos;
                t.rotation = worldRot;
            }

            if (!root.pendingLoad && root.activeInHierarchy) Engine.Activate(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            Transform st = src.transform;
            Transform ct = (Transform)Activator.CreateInstance(st.GetType(), true);
            GameObject go = new GameObject(src.name, ct);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfField = src.activeSelfField;
            ct.CopyLocalFrom(st);
            map[src] = go;
            map[st] = ct;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = go;
                go.components.Add(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in st.children)
            {
                GameObject cg = CloneTree(child.owner, map, pairs);
                cg.transform.parentTransform = ct;
                ct.children.Add(cg.transform);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Serialization.CopiedFields(src.GetType()))
                f.SetValue(dst, Map(f.GetValue(src), map, depth));
        }

        static object Map(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            Array arr = v as Array;
            if (arr != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Map(arr.GetValue(i), map, depth), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(Map(e, map, depth));
                return list;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary dict = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v) dict[e.Key] = Map(e.Value, map, depth);
                return dict;
            }
            Delegate d = v as Delegate;
            if (d != null)
            {
                Object target = d.Target as Object;
                Object mapped;
                if (d.GetInvocationList().Length == 1 && !ReferenceEquals(target, null) && map.TryGetValue(target, out mapped))
                    return Delegate.CreateDelegate(t, mapped, d.Method);
                return v;
            }
            if (Serialization.IsByValueClass(t) && depth < 7)
            {
                object copy = Serialization.New(t);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }
    }
}
