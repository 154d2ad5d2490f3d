// Instantiate for the stand-in (not engine API): a new instance of every component of the hierarchy;
// serialized fields copied (arrays, lists and [Serializable] values deeply), references into the copied
// hierarchy pointed at the copies; other fields keep their initializers. Awake/OnEnable run on the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>();
            World.suspend++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
                copy.name = source.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { World.suspend--; }
            World.Sweep(World.Subtree(copy));
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            copy.activeFlag = source.activeFlag;
            copy.tag = source.tag;
            copy.layer = source.layer;
            foreach (Component c in source.components)
            {
                if (c.destroyed) continue;
                Component cc = c is Transform ? copy.AddComponent(c.GetType()) : null;
                if (cc == null)
                {
                    cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    cc.go = copy;
                    copy.components.Add(cc);
                    World.ComponentAdded(cc);
                }
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cg = CopyTree(child.go, map);
                cg.transform.parentT = copy.transform;
                copy.transform.children.Add(cg.transform);
            }
            return copy;
        }

        // Game classes keep only what the engine would serialize; the stand-in's own components keep all their state.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool own = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!own && !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (!own && !Serializable(f.FieldType)) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map, 0));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Jagged arrays and lists of lists pass this test and get copied, unlike Unity, which
            // serializes neither.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null array, list or [Serializable] object stays null in the clone here, while
            // Unity's serializer gives the clone an empty array or list, or a new instance of the
            // class, in place of null.
            if (value == null || depth > 10) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsValueType || value is string || value is Delegate) return value;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(Copy(item, map, depth + 1));
                return list;
            }
            if (value is IDictionary dict && t.IsGenericType)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy[e.Key] = Copy(e.Value, map, depth + 1);
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
            {
                object copy = Activator.CreateInstance(t, true);
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || b.Assembly == engine))
                            f.SetValue(copy, Copy(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }

        // A copy of an asset (a material, a mesh): a new instance with the same state.
        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            for (Type t = original.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) f.SetValue(copy, Copy(f.GetValue(original), new Dictionary<Object, Object>(), 0));
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
