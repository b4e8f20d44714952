// Stand-in for Unity's serialization rules, used by Object.Instantiate (deep copy of a hierarchy) and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static partial class Serialization
    {
        internal const int MaxDepth = 7;
        static Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // Fields Unity would serialize: public or [SerializeField], not [NonSerialized]/static/readonly/const, of a serializable type.
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0 &&
                        (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                        list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            Type elem = ElementType(t);
            if (elem != null) return ElementType(elem) == null && IsSerializable(elem);
            return IsCustom(t) || t.IsValueType && IsUnityType(t);
        }

        static bool IsUnityType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        // A [Serializable] class or struct of the game or a plug-in.
        static bool IsCustom(Type t) =>
            t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType &&
            !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace != null && t.Namespace.StartsWith("System"));

        internal static Type ElementType(Type t) =>
            t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null)
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        internal static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, depth + 1));
        }

        // Like Unity, a null string/array/list/[Serializable] class comes out empty rather than null.
        static object Copy(object value, Type type, Dictionary<object, object> map, int depth)
        {
            if (value is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type elem = ElementType(type);
            if (value == null)
            {
                if (type == typeof(string)) return "";
                if (elem != null) return type.IsArray ? Array.CreateInstance(elem, 0) : Activator.CreateInstance(type);
                return IsCustom(type) && !type.IsValueType && depth <= MaxDepth ? Activator.CreateInstance(type, true) : null;
            }
            if (type.IsPrimitive || type.IsEnum || value is string || typeof(Object).IsAssignableFrom(type)) return value;
            if (elem != null)
            {
                var items = (IList)value;
                IList result = type.IsArray ? Array.CreateInstance(elem, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    object item = Copy(items[i], elem, map, depth);
                    if (type.IsArray) result[i] = item; else result.Add(item);
                }
                return result;
            }
            if (type.IsValueType)
            {
                if (IsUnityType(type)) return value;
                object box = RuntimeHelpers.GetObjectValue(value);
                CopyFields(value, box, map, depth);
                return box;
            }
            if (depth > MaxDepth) return null;
            object copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, map, depth);
            return copy;
        }
    }

    internal static partial class Cloner
    {
        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            Engine.s_Suspend++;   // Awake/OnEnable run once the whole copy is built
            GameObject copy;
            try
            {
                copy = CopyTree(src, null, map, pairs);
                copy.name = src.name + "(Clone)";
                foreach (var (a, b) in pairs) Serialization.CopyFields(a, b, map, 0);
                Transform t = copy.m_Transform;
                if (place) { t.localPosition = position; t.localRotation = rotation; }
                else if (src.m_Transform.m_Parent != null) { t.localPosition = src.m_Transform.position; t.localRotation = src.m_Transform.rotation; }
            }
            finally { Engine.Resume(); }
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            pairs.Add((src.m_Transform, go.m_Transform));
            if (parent != null)
            {
                go.m_Transform.m_Parent = parent;
                parent.m_Children.Add(go.m_Transform);
            }
            foreach (Component c in src.m_Components)
                if (!(c is Transform))
                {
                    Component nc = go.AddComponentNoAwake(c.GetType());
                    map[c] = nc;
                    pairs.Add((c, nc));
                }
            foreach (Transform child in src.m_Transform.m_Children)
                CopyTree(child.m_GameObject, go.m_Transform, map, pairs);
            return go;
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is Material mat) copy = new Material(mat);
            else if (original is ScriptableObject) copy = ScriptableObject.CreateInstance(original.GetType());
            else
            {
                // Other assets are copied shallowly here and share any reference-type fields with
                // the original, whereas Unity's Instantiate makes an independent copy of the
                // asset's data.
                copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.m_Id = ++Object.s_NextId;
            }
            if (original is ScriptableObject)
                Serialization.CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
