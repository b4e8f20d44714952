// Stand-in for Unity's UnityEngine.MonoBehaviour: lifecycle state, coroutines, messages found by name (private ones too).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Running, m_Started, m_StartQueued, m_Registered;
        internal int m_CoroutineCount;
        internal Action m_Update, m_FixedUpdate, m_LateUpdate;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Engine.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.m_MethodName == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
    }

    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal int m_Wait;          // 0 next frame, 1 seconds, 2 fixed step, 3 another coroutine
        internal int m_Frame;         // earliest frame to resume in
        internal float m_Until;
        internal Coroutine m_WaitingOn;
        internal List<Coroutine> m_Waiters;
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed partial class WaitForFixedUpdate : YieldInstruction { }

    // Per-type cache of message methods, searched by name through the class hierarchy.
    internal static partial class Messages
    {
        static Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] All(Type type, string name)
        {
            if (s_Cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            return s_Cache[(type, name)] = list.ToArray();
        }

        // With a value: a method of one parameter that accepts it, else one of none. Without: none, else one taking null.
        internal static MethodInfo Find(Type type, string name, object value)
        {
            MethodInfo none = null, one = null;
            foreach (MethodInfo m in All(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) none ??= m;
                else if (ps.Length == 1 && one == null &&
                         (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    one = m;
            }
            return value == null ? none ?? one : one ?? none;
        }

        internal static Action Delegate(MonoBehaviour mb, string name)
        {
            foreach (MethodInfo m in All(mb.GetType(), name))
                if (m.GetParameters().Length == 0 && m.ReturnType == typeof(void))
                    return (Action)System.Delegate.CreateDelegate(typeof(Action), mb, m);
            return null;
        }

        // Calls the message; a method returning IEnumerator runs as a coroutine on mb. Returns false if there is none.
        internal static bool Send(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Find(mb.GetType(), name, value);
            if (m == null) return false;
            Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            return true;
        }

        internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            object result;
            try { result = m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return; }
            catch (Exception e) { Debug.LogException(e); return; }
            if (result is IEnumerator routine) Engine.StartCoroutine(mb, routine, null);
        }
    }
}
