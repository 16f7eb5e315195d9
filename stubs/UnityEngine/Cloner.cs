/*
 * Stand-in for the Unity engine's Instantiate: copies a GameObject tree with its components'
 * serialized fields; references into the copied tree point at the copies, and persistent
 * UnityEvent listeners whose target lies inside the tree are rebound to the copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> placement)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            EngineHost.BeginBuild();
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component from) CopyFields(from, pair.Value, from.GetType(), map, 0);
                }
                if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
                if (placement != null)
                {
                    copy.transform.position = placement.Item1;
                    copy.transform.rotation = placement.Item2;
                }
            }
            finally
            {
                EngineHost.EndBuild();
            }
            return original is GameObject ? copy : (Object)map[original];
        }

        private static Object CloneAsset(Object original)
        {
            if (original is Material material) return new Material(material) { name = material.name + "(Clone)" };
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, original.GetType(), new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            bool rect = source.transform is RectTransform;
            var copy = rect ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = copy;
                if (c is Behaviour b) ((Behaviour)cc).m_Enabled = b.m_Enabled;
                copy.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject cc = CopyTree(child.m_GameObject, map);
                cc.transform.m_Parent = copy.transform;
                copy.transform.m_Children.Add(cc.transform);
            }
            return copy;
        }

        private static bool IsStandIn(Type t) { return t.Assembly == typeof(Object).Assembly; }

        private static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) return false;
            if (IsStandIn(f.DeclaringType)) return true;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return SerializableType(f.FieldType);
        }

        private static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            return t.IsSerializable || typeof(Events.UnityEventBase).IsAssignableFrom(t) || IsStandIn(t);
        }

        internal static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(All))
                {
                    if (!Serialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the copy here. Unity's serializer instead gives a
            // serialized array or List field an empty collection in the clone, and a field of a
            // serializable class type a new instance.
            if (value == null) return null;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || (t.IsValueType && IsStandIn(t))) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (depth > 10) return null;
            if (value is Events.UnityEventBase ev) return ev.CloneFor(map);
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (typeof(Delegate).IsAssignableFrom(t)) return value;
            if (!t.IsValueType && !t.IsSerializable && !IsStandIn(t)) return value;
            object result = t.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, result, t, map, depth + 1);
            return result;
        }
    }
}
