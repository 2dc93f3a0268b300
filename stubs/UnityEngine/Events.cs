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
        public void RemoveAllListeners() => runtime.Clear();
        protected Delegate[] Calls() => persistent.Concat(runtime).ToArray();

        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.runtime = new List<Delegate>();
            copy.persistent = persistent.Select(d => d.Target != null && map.TryGetValue(d.Target, out object target)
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
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        public void Invoke() { foreach (UnityAction call in Calls()) call(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddPersistentListener(UnityAction<T0> call) => persistent.Add(call);
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Calls())
                if (call is UnityAction<T0> action) action(arg0); else ((UnityAction)call)();
        }
    }
}
