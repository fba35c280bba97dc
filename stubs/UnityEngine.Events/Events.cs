// Stand-in for UnityEngine.Events: UnityAction, UnityEvent with runtime and persistent (serialized, scene-wired) listeners.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener wired as a scene would: target object, public method name, optional fixed string argument.
    /// It is a serialized field, so Instantiate copies it and points it at the clone of the target.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string stringArg; // null: none, or the event's own argument

        internal void Invoke(Type dynamicType, object dynamicArg)
        {
            if (!target || string.IsNullOrEmpty(methodName)) return;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var m in target.GetType().GetMethods(flags))
            {
                if (m.Name != methodName || m.IsGenericMethodDefinition) continue;
                var ps = m.GetParameters();
                if (stringArg == null && ps.Length == 0 && dynamicType == null) { Call(m, null); return; }
                if (ps.Length != 1) continue;
                if (stringArg == null && dynamicType != null && ps[0].ParameterType.IsAssignableFrom(dynamicType)) { Call(m, new[] { dynamicArg }); return; }
                if (stringArg != null && ps[0].ParameterType == typeof(string)) { Call(m, new object[] { stringArg }); return; }
            }
            if (stringArg == null && dynamicType != null)
            {
                var m0 = target.GetType().GetMethod(methodName, flags, null, Type.EmptyTypes, null);
                if (m0 != null) { Call(m0, null); return; }
            }
            Debug.LogError("UnityEvent: no method " + methodName + " on " + target.name);
        }

        void Call(MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>Removes the runtime listeners (persistent ones stay, as in Unity).</summary>
        public void RemoveAllListeners() { ClearRuntime(); }
        protected abstract void ClearRuntime();

        public void AddPersistentListener(Object target, string methodName) { AddPersistent(new PersistentCall { target = target, methodName = methodName }); }
        public void AddPersistentListener(Object target, string methodName, string arg) { AddPersistent(new PersistentCall { target = target, methodName = methodName, stringArg = arg }); }
        void AddPersistent(PersistentCall c) { (m_PersistentCalls ??= new List<PersistentCall>()).Add(c); }

        protected void InvokePersistent(Type dynamicType, object dynamicArg)
        {
            if (m_PersistentCalls == null) return;
            foreach (var c in m_PersistentCalls.ToArray()) c.Invoke(dynamicType, dynamicArg);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        // Runtime listeners live outside the object, so Instantiate (which copies fields) never copies them, as in Unity.
        static readonly ConditionalWeakTable<UnityEventBase, List<UnityAction>> runtime = new ConditionalWeakTable<UnityEventBase, List<UnityAction>>();
        List<UnityAction> Calls { get { return runtime.GetValue(this, _ => new List<UnityAction>()); } }

        public void AddListener(UnityAction call) { Calls.Add(call); }
        public void RemoveListener(UnityAction call) { Calls.Remove(call); }
        protected override void ClearRuntime() { Calls.Clear(); }

        public void Invoke()
        {
            InvokePersistent(null, null);
            foreach (var c in Calls.ToArray()) c();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        // Runtime listeners live outside the object, so Instantiate (which copies fields) never copies them, as in Unity.
        static readonly ConditionalWeakTable<UnityEventBase, List<UnityAction<T0>>> runtime = new ConditionalWeakTable<UnityEventBase, List<UnityAction<T0>>>();
        List<UnityAction<T0>> Calls { get { return runtime.GetValue(this, _ => new List<UnityAction<T0>>()); } }

        public void AddListener(UnityAction<T0> call) { Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Calls.Remove(call); }
        protected override void ClearRuntime() { Calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(typeof(T0), arg0);
            foreach (var c in Calls.ToArray()) c(arg0);
        }
    }
}
