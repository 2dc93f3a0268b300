// Stand-in for the Unity engine: UnityEvent. Listeners the scene wired are added by the host as
// persistent ones (they follow Instantiate onto the copies); AddListener adds runtime ones.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> persistent = new List<Delegate>(), runtime = new List<Delegate>();
        public int GetPersistentEventCount() => persistent.Count;
        protected Delegate[] Calls() => persistent.Concat(runtime).ToArray();

        /// <summary>A listener with the argument the inspector gives it (an object of the copied hierarchy follows Instantiate onto its copy).</summary>
        public void AddPersistentListener<A>(UnityAction<A> call, A argument) => persistent.Add((UnityAction)new Bound<A> { call = call, argument = argument }.Run);

        interface IBound { Delegate CloneFor(Dictionary<object, object> map); }
        sealed class Bound<A> : IBound
        {
            internal UnityAction<A> call;
            internal A argument;
            internal void Run() => call(argument);
            static T Map<T>(T o, Dictionary<object, object> map) => o != null && map.TryGetValue(o, out object c) ? (T)c : o;
            public Delegate CloneFor(Dictionary<object, object> map) =>
                (UnityAction)new Bound<A> { call = call.Target == null ? call : (UnityAction<A>)Delegate.CreateDelegate(typeof(UnityAction<A>), Map(call.Target, map), call.Method), argument = Map(argument, map) }.Run;
        }

        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.runtime = new List<Delegate>();
            copy.persistent = persistent.Select(d => d.Target is IBound b ? b.CloneFor(map) : d.Target != null && map.TryGetValue(d.Target, out object target)
                ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>A listener as the scene wires it in the inspector.</summary>
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void Invoke() { foreach (UnityAction call in Calls()) call(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddPersistentListener(UnityAction<T0> call) => persistent.Add(call);
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Calls())
                if (call is UnityAction<T0> action) action(arg0); else ((UnityAction)call)();
        }
    }
}
