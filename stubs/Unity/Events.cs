// Stand-in for Unity's engine (UnityEngine.Events), not the real one: UnityEvent keeps runtime
// listeners (AddListener) in a [NonSerialized] list, so a cloned component never shares them, and
// serialized "persistent" calls (target object + method name), which a clone keeps and which point
// at the clone's own objects after Instantiate remaps them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>A call set up as scene data: a method of a target object, called by name.</summary>
    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
        public Object objectArgument;
        public string stringArgument;
        public float floatArgument;
        public int intArgument;
        public bool boolArgument;
        public int argumentKind; // 0 none, 1 object, 2 string, 3 float, 4 int, 5 bool

        internal object Argument => argumentKind switch
        {
            1 => objectArgument,
            2 => stringArgument,
            3 => floatArgument,
            4 => intArgument,
            5 => boolArgument,
            _ => null,
        };
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_Calls;

        private List<Delegate> Calls => m_Calls ??= new List<Delegate>();

        public void RemoveAllListeners() => Calls.Clear();

        protected void AddCall(Delegate call)
        {
            if (call != null)
                Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (call != null)
                Calls.RemoveAll(c => c.Equals(call));
        }

        internal void AddPersistentCall(PersistentCall call) => (m_PersistentCalls ??= new List<PersistentCall>()).Add(call);

        /// <summary>
        /// Calls the persistent calls with <paramref name="args"/> and returns the runtime listeners
        /// present now, which the caller then invokes (listeners added meanwhile wait for the next
        /// Invoke).
        /// </summary>
        protected Delegate[] PrepareInvoke(object[] args)
        {
            if (m_PersistentCalls != null)
            {
                for (int i = 0; i < m_PersistentCalls.Count; i++)
                    InvokePersistent(m_PersistentCalls[i], args);
            }
            return m_Calls == null || m_Calls.Count == 0 ? Array.Empty<Delegate>() : m_Calls.ToArray();
        }

        private static void InvokePersistent(PersistentCall call, object[] args)
        {
            // Persistent calls here have no call state, so each valid one runs on every Invoke;
            // Unity skips calls set to Off, and calls set to Editor and Runtime or Runtime Only
            // run only when their state allows.
            if (call == null || call.target == null || string.IsNullOrEmpty(call.methodName))
                return;

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = call.target.GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != call.methodName)
                        continue;
                    ParameterInfo[] ps = method.GetParameters();
                    object target = method.IsStatic ? null : call.target;
                    if (call.argumentKind != 0)
                    {
                        object arg = call.Argument;
                        if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                        {
                            Call(method, target, new[] { arg });
                            return;
                        }
                        continue;
                    }
                    if (ps.Length == args.Length && Matches(ps, args))
                    {
                        Call(method, target, args);
                        return;
                    }
                    if (ps.Length == 0 && args.Length > 0)
                    {
                        Call(method, target, Array.Empty<object>());
                        return;
                    }
                }
            }
            throw new MissingMethodException(call.target.GetType().Name, call.methodName);
        }

        private static void Call(MethodInfo method, object target, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static bool Matches(ParameterInfo[] ps, object[] args)
        {
            for (int i = 0; i < ps.Length; i++)
            {
                if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i]))
                    return false;
            }
            return true;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke()
        {
            foreach (Delegate call in PrepareInvoke(Array.Empty<object>()))
                ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in PrepareInvoke(new object[] { arg0 }))
                ((UnityAction<T0>)call)(arg0);
        }
    }
}
