/*
 * Stand-in for the Unity engine's UnityEngine.Events: UnityAction delegates and UnityEvents.
 * Persistent listeners (what the editor wires, here the Player) survive Instantiate, rebound to
 * the copy when their target lies inside the copied tree; runtime listeners (AddListener) don't.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    /// <summary>
    /// Events call their persistent listeners first, then runtime listeners. Each persistent
    /// listener gets its stored arguments, otherwise the event's own or none if its method takes no
    /// parameters. Listeners whose target object is destroyed are skipped, and exceptions thrown
    /// inside a listener are logged.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> m_Persistent = new List<Delegate>();
        [NonSerialized] internal List<object[]> m_PersistentArgs = new List<object[]>();
        [NonSerialized] internal List<Delegate> m_Runtime = new List<Delegate>();

        public int GetPersistentEventCount() { return m_Persistent.Count; }
        public string GetPersistentMethodName(int index) { return m_Persistent[index].Method.Name; }
        public Object GetPersistentTarget(int index) { return m_Persistent[index].Target as Object; }

        public void RemoveAllListeners() { m_Runtime.Clear(); }

        /// <summary>Adds a listener as the editor would (Player wiring): it survives Instantiate.
        /// Given arguments are passed instead of the event's own.</summary>
        public void AddPersistentListener(Delegate call, params object[] args)
        {
            m_Persistent.Add(call);
            m_PersistentArgs.Add(args.Length == 0 ? null : args);
        }

        protected void InvokeAll(object[] eventArgs)
        {
            for (int i = 0; i < m_Persistent.Count; i++)
            {
                Delegate d = m_Persistent[i];
                if (d.Target is Object o && o == null) continue;
                object[] args = m_PersistentArgs[i] ?? (d.Method.GetParameters().Length == 0 ? null : eventArgs);
                Call(d, args);
            }
            foreach (Delegate d in m_Runtime.ToArray()) Call(d, eventArgs);
        }

        private static void Call(Delegate d, object[] args)
        {
            try
            {
                d.DynamicInvoke(args);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            for (int i = 0; i < m_Persistent.Count; i++)
            {
                Delegate d = m_Persistent[i];
                if (d.Target != null && map.TryGetValue(d.Target, out object newTarget))
                {
                    d = Delegate.CreateDelegate(d.GetType(), newTarget, d.Method);
                }
                copy.m_Persistent.Add(d);
                copy.m_PersistentArgs.Add(m_PersistentArgs[i]);
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_Runtime.Add(call); }
        public void RemoveListener(UnityAction call) { m_Runtime.Remove(call); }
        public void Invoke() { InvokeAll(null); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_Runtime.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Runtime.Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { m_Runtime.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { m_Runtime.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }); }
    }
}
