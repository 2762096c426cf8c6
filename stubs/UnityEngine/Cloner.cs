// Stand-in for the Unity engine's Object.Instantiate: a deep copy of an object and its children with
// their components and the field values Unity serializes (public and [SerializeField] fields:
// values, Unity structs, object references, lists, arrays and [Serializable] classes). References
// that point inside the copied hierarchy point at the copies; other fields keep their defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Deep-copies a GameObject tree for Instantiate: CopyTree creates each object and component
    /// and records original-to-copy pairs in a reference-keyed map; only after the whole tree
    /// exists does CopyFields fill the serialized fields of each non-Transform component, so
    /// references to any part of the tree resolve through the map to the copies; the copy is then
    /// parented, and woken only when active in the hierarchy.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent)
        {
            GameObject srcGo = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(srcGo, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                }
            }
            GameObject.roots.Add(copy);
            if (parent != null)
            {
                // As Unity: with a parent given, the local values are kept.
                bool active = copy.active;
                copy.active = false;
                copy.transform.SetParent(parent, false);
                copy.active = active;
            }
            if (copy.activeInHierarchy)
            {
                Lifecycle.HierarchyActiveChanged(copy, true);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(true);
            // The copy keeps the source name exactly, unlike Unity, which appends "(Clone)" to the
            // name of the instantiated root.
            go.name = src.name;
            go.active = src.active;
            map[src] = go;
            foreach (Component c in src.components.Where(c => !c.destroyed))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = go;
                Behaviour b = cc as Behaviour;
                if (b != null)
                {
                    b.enabledFlag = ((Behaviour)c).enabledFlag;
                }
                go.components.Add(cc);
                map[c] = cc;
                if (c is Transform)
                {
                    go.transform = (Transform)cc;
                    go.transform.CopyFrom((Transform)c);
                }
            }
            foreach (Transform child in src.transform.children.Where(t => !t.destroyed))
            {
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform.parentT = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialized(f) && Copyable(f.FieldType))
                    {
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
                    }
                }
            }
        }

        static bool Copyable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return Copyable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Copyable(t.GetGenericArguments()[0]);
            }
            if (t.IsValueType)
            {
                // Structs outside the UnityEngine namespace are skipped, so their fields keep
                // defaults in the copy, unlike Unity, which also copies custom [Serializable]
                // structs.
                return t.Namespace == "UnityEngine";
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            Object o = v as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (v is Array)
            {
                Array a = (Array)v;
                Array c = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    c.SetValue(CopyValue(a.GetValue(i), map), i);
                }
                return c;
            }
            if (v is IList)
            {
                IList l = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v)
                {
                    l.Add(CopyValue(e, map));
                }
                return l;
            }
            object copy = Activator.CreateInstance(v.GetType());
            CopyFields(v, copy, v.GetType(), map);
            return copy;
        }
    }
}
