// Stand-in for Unity's events (UnityEngine.Events): UnityEvent with runtime listeners and the persistent (scene-wired) calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>
    /// A call wired in a scene or prefab: a method of a target object, with an optional fixed argument.
    /// Instantiate copies it with the target remapped into the copy, as Unity's serializer does.
    /// </summary>
    [Serializable]
    public partial class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
        public bool hasArgument;
    }

    [Serializable]
    public abstract partial class UnityEventBase
    {
        // scene-wired calls are serialized (copied on Instantiate); runtime listeners are not
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

        List<Delegate> Listeners => listeners ??= new List<Delegate>();
        internal void Add(Delegate d) { if (d != null) Listeners.Add(d); }
        /// <summary>
        /// Only the last listener equal to the given delegate is removed in this stub; Unity's
        /// RemoveListener removes every runtime listener with the same target and method.
        /// </summary>
        internal void Remove(Delegate d) { int i = Listeners.LastIndexOf(d); if (i >= 0) Listeners.RemoveAt(i); }
        public void RemoveAllListeners() => Listeners.Clear();
        public int GetPersistentEventCount() => persistentCalls.Count;
        public string GetPersistentMethodName(int index) => persistentCalls[index].methodName;
        public Object GetPersistentTarget(int index) => persistentCalls[index].target;

        /// <summary>Wires a call the way the inspector does (used when building scenes and prefabs).</summary>
        public void AddPersistentListener(Object target, string methodName) => persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        public void AddPersistentListener(Object target, string methodName, object argument) => persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });

        /// <summary>Runs the persistent calls, then the runtime listeners, with the event's arguments.</summary>
        protected void InvokeAll(object[] args)
        {
            foreach (var pc in persistentCalls.ToList()) InvokePersistent(pc, args);
            foreach (var d in Listeners.ToList())
            {
                try { d.DynamicInvoke(args); }
                catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw(); }
            }
        }

        static void InvokePersistent(PersistentCall pc, object[] args)
        {
            if (pc.target == null || string.IsNullOrEmpty(pc.methodName)) return;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            var methods = pc.target.GetType().GetMethods(flags).Where(m => m.Name == pc.methodName || m.Name == "set_" + pc.methodName).ToList();
            MethodInfo method = null; object[] callArgs = null;
            if (pc.hasArgument)
            {
                method = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && (pc.argument == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(pc.argument)))
                      ?? methods.FirstOrDefault(m => m.GetParameters().Length == 1);
                if (method != null) callArgs = new[] { Engine.Convert(pc.argument, method.GetParameters()[0].ParameterType) };
            }
            else
            {
                method = methods.FirstOrDefault(m => m.GetParameters().Length == args.Length && m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(b => b));
                if (method != null) callArgs = args.Length == 0 ? null : args;
                else { method = methods.FirstOrDefault(m => m.GetParameters().Length == 0); callArgs = null; }
            }
            if (method == null) { Debug.LogError("UnityEvent: no method " + pc.methodName + " on " + pc.target.name); return; }
            try { method.Invoke(pc.target, callArgs); }
            catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw(); }
        }
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => InvokeAll(Array.Empty<object>());
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }

    [Serializable]
    public partial class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 });
    }
}
