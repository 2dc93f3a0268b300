// Stand-in for the Unity engine: the frame loop, coroutines, Invoke timers, deferred destroys and the
// copy made by Instantiate. Order of one frame as Unity documents it: time, Start, FixedUpdate, mouse messages,
// Update, Invoke timers, coroutines, LateUpdate, end-of-frame coroutines, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) => until = Time.unscaledTime + time;
        public override bool keepWaiting => Time.unscaledTime < until;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float until;
        internal int frame;
        internal bool done;
    }

    static class Engine
    {
        internal class Invocation { public MonoBehaviour target; public string method; public float due; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float fixedTime;

        internal static void Reset()
        {
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            coroutines = new List<Coroutine>();
            invokes = new List<Invocation>();
            destroyQueue = new List<(Object, float)>();
            fixedTime = 0;
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && (parameters < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == parameters));
            return methods[key] = found;
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Calls a message with no arguments; an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(Behaviour b, string message)
        {
            MethodInfo m = b is MonoBehaviour ? FindMethod(b.GetType(), message, 0) : null;
            if (m == null) return;
            Guard(() =>
            {
                object result = m.Invoke(b, null);
                if (result is IEnumerator routine) StartCoroutine((MonoBehaviour)b, routine);
            });
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.destroyed && b.owner.live) Call(b, "OnEnable");
        }

        /// <summary>Sends Awake/OnEnable or OnDisable down the hierarchy when an object's active state in the scene changed.</summary>
        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive || !go.inScene) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour b) || c.destroyed) continue;
                if (now) Wake(b);
                else
                {
                    if (b.enabled && b.awoken) Call(b, "OnDisable");
                    if (b is MonoBehaviour mb) StopCoroutines(mb, r => true);
                }
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, wasActive);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.owner.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine on " + owner.name + ": its object is not active, so nothing runs");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            Step(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines) if (c.owner == owner && which(c)) c.done = true;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more = false;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            switch (c.waitFor)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= c.until;
                case Coroutine other: return !endOfFrame && other.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && Time.frameCount > c.frame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner.destroyed) c.done = true;
                if (!c.done && Ready(c, endOfFrame)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static IEnumerable<MonoBehaviour> Running() =>
            behaviours.ToArray().Where(b => !b.destroyed && b.enabled && b.owner.live);

        static void Send(string message)
        {
            foreach (MonoBehaviour b in Running()) if (b.started && !b.destroyed && b.enabled && b.owner.live) Call(b, message);
        }

        internal static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            foreach (MonoBehaviour b in Running())
                if (!b.started) { b.started = true; Call(b, "Start"); }
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Time.inFixedStep = true;
                Send("FixedUpdate");
                Time.inFixedStep = false;
            }
            MouseMessages();
            Send("Update");
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.due) continue;
                invokes.Remove(i);
                MethodInfo m = FindMethod(i.target.GetType(), i.method, 0);
                if (m == null) Debug.LogError("Invoke: " + i.target.GetType().Name + " has no method " + i.method);
                else Guard(() => m.Invoke(i.target, null));
            }
            RunCoroutines(false);
            SceneManager.Progress();
            Send("LateUpdate");
            RunCoroutines(true);
            foreach (var d in destroyQueue.ToArray())
                if (d.time <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.obj); }
        }

        /// <summary>As Unity's input does before Update: the object whose collider is under the mouse gets OnMouseDown
        /// in the frame the left button goes down, and OnMouseOver every frame the pointer is over it.</summary>
        static void MouseMessages()
        {
            Camera camera = Camera.main;
            if (camera == null) return;
            GameObject over = Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit) ? hit.collider.gameObject
                : Physics2D.OverlapPoint(camera.ScreenToWorldPoint(Input.mousePosition))?.gameObject;
            if (over == null) return;
            // Unity also sends OnMouseEnter, OnMouseExit, OnMouseDrag, OnMouseUp and
            // OnMouseUpAsButton; this stub sends only OnMouseDown and OnMouseOver.
            if (Input.GetMouseButtonDown(0)) over.SendMessage("OnMouseDown");
            over.SendMessage("OnMouseOver");
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                go.transform.parentTransform?.children.Remove(go.transform);
                go.destroyed = go.transform.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                // Unity refuses to destroy a Transform and logs an error, leaving the object in
                // place; this stub destroys the whole GameObject instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b && b.awoken && b.owner.live)
                {
                    if (b.enabled) Call(b, "OnDisable");
                    Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.owner.components.Remove(c);
                if (c is MonoBehaviour mb) { behaviours.Remove(mb); StopCoroutines(mb, r => true); }
            }
            else o.destroyed = true;
        }
    }

    /// <summary>Instantiate's copy: the whole hierarchy with every component; references into the copied
    /// hierarchy are pointed at the copies; arrays, lists and serializable objects are copied.</summary>
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject CloneHierarchy(GameObject source, (Vector3, Quaternion)? pose)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Value is Component c) Remap(c, (Component)pair.Key, map);
            if (pose.HasValue)
            {
                copy.transform.position = pose.Value.Item1;
                copy.transform.rotation = pose.Value.Item2;
            }
            // Awake/OnEnable once the whole copy is in place.
            if (copy.live) Engine.ActivationChanged(copy, false);
            return copy;
        }

        static GameObject Copy(GameObject source, Dictionary<object, object> map)
        {
            var t = (Transform)Shallow(source.transform);
            t.children = new List<Transform>();
            t.parentTransform = null;
            var go = new GameObject(source.name, t) { layer = source.layer, tag = source.tag };
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            map[source.transform] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = go.Attach(Shallow(c));
                map[c] = cc;
                if (cc is MonoBehaviour mb) Engine.behaviours.Add(mb);
            }
            foreach (Transform child in source.transform)
                Copy(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        /// <summary>A new component with the fields of the original: Unity copies the serialized ones of a script, the rest start as the constructor leaves them.</summary>
        static Component Shallow(Component c)
        {
            Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
            for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (t.Assembly == typeof(Object).Assembly ? f.Name != "awoken" && f.Name != "started" : Serialized(f))
                        f.SetValue(copy, f.GetValue(c));
            copy.destroyed = false;
            return copy;
        }

        /// <summary>As Unity's serializer leaves a new script: serialized strings, arrays, lists, events and serializable classes are never null.</summary>
        internal static void InitSerialized(object o, int depth = 0)
        {
            for (Type t = o.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    Type ft = f.FieldType;
                    if (!Serialized(f) || f.GetValue(o) != null || ft.IsValueType || typeof(Object).IsAssignableFrom(ft)) continue;
                    object v = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : null;
                    if (v == null && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null && depth < 7 &&
                        (typeof(IList).IsAssignableFrom(ft) || ft.IsDefined(typeof(SerializableAttribute)) || ft.Assembly == typeof(Object).Assembly))
                    {
                        v = Activator.CreateInstance(ft);
                        if (ft.Assembly != typeof(Object).Assembly) InitSerialized(v, depth + 1);
                    }
                    if (v != null) f.SetValue(o, v);
                }
        }

        static bool Serialized(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly &&
            !typeof(Delegate).IsAssignableFrom(f.FieldType) && !(f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>));

        static void Remap(Component copy, Component original, Dictionary<object, object> map)
        {
            for (Type t = copy.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (t != typeof(Transform) && !f.IsInitOnly) f.SetValue(copy, Deep(f.GetValue(copy), map));
            copy.OnCloned(original);
        }

        /// <summary>Points references into the copied hierarchy at the copies, and copies containers.</summary>
        static object Deep(object value, Dictionary<object, object> map)
        {
            // A null serialized string, array, list or serializable-class field stays null in the
            // copy here, whereas Unity's serializer gives the copy an empty string, an empty
            // container or a new instance.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object) return value;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                map[value] = copy;
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Deep(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                map[value] = copy;
                foreach (object item in list) copy.Add(Deep(item, map));
                return copy;
            }
            if (value is Events.UnityEventBase e) { var copy = e.CloneFor(map); map[value] = copy; return copy; }
            Type type = value.GetType();
            if (!type.IsDefined(typeof(SerializableAttribute)) || type.Assembly == typeof(Object).Assembly || type.IsValueType) return value;
            // Unity serializes such objects by value unless the field uses SerializeReference, so
            // two fields sharing one object get two separate objects in Unity's copy; the map here
            // keeps them shared in the copy, and a reference cycle stays a cycle.
            object o = Activator.CreateInstance(type, true);
            map[value] = o;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields)) if (!f.IsInitOnly) f.SetValue(o, Deep(f.GetValue(value), map));
            return o;
        }
    }
}
