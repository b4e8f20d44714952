// Stand-in for Unity's UnityEngine.Object: names, Unity's null semantics for destroyed objects, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        internal static int s_NextId;
        string m_Name = "";
        internal bool m_Destroyed;
        internal int m_Id = ++s_NextId;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value ?? "";
        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().FullName})";
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => m_Id;

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Instantiate(original, true, position, rotation);

        // Destroyed at the end of the current frame.
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.s_PendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.m_Transform.m_Parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects: " + go.name);
            go.m_DontDestroy = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.s_GameObjects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                    if (type.IsInstanceOfType(c)) return c;
                if (type.IsInstanceOfType(go)) return go;
            }
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Type type = typeof(T);
            var list = new List<Object>();
            foreach (GameObject go in Engine.s_GameObjects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go.m_Components)
                    if (type.IsInstanceOfType(c)) list.Add(c);
            }
            var result = (Object[])Array.CreateInstance(type, list.Count);
            list.CopyTo(result);
            return (T[])result;
        }
    }
}
