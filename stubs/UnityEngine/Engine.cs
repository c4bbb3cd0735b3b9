// Stand-in for the Unity engine (UnityEngine): the running part that Unity's player does natively:
// lifecycle messages, frames, coroutines, Invoke, Destroy, Instantiate and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object waitFor;
            public float resumeAt;
            public Coroutine handle;
            public int steppedIn;
        }

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        internal static readonly List<Exception> exceptions = new List<Exception>();
        internal static int building;
        internal static int frame;
        internal static float fixedAccumulator;
        internal static bool quit;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            }
            return methods[(type, name)] = m;
        }

        internal static bool Call(object target, string name, object arg = null)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            Run(() => m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) }));
            return true;
        }

        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                exceptions.Add(inner);
                Debug.LogException(inner);
            }
        }

        internal static bool SendMessage(GameObject go, string name, object value, bool requireReceiver)
        {
            var any = false;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) any |= Call(b, name, value);
            if (!any && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
            return any;
        }

        internal static bool Live(GameObject go) { return building == 0 && !go.destroyed && !go.IsAsset; }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.transform is RectTransform))
                {
                    var rt = new RectTransform { go = go, localPosition = go.transform.localPosition, localScale = go.transform.localScale };
                    rt.localRotation = go.transform.localRotation;
                    var old = go.transform;
                    rt.m_Parent = old.m_Parent;
                    if (old.m_Parent != null) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
                    rt.children.AddRange(old.children);
                    foreach (var c in rt.children) c.m_Parent = rt;
                    go.components[0] = rt;
                    go.transform = rt;
                }
                return go.transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (go.GetComponent(req.m_Type0) == null) AddComponent(go, req.m_Type0);
            }
            var comp = (Component)Activator.CreateInstance(type, true);
            comp.go = go;
            FillSerialized(comp);
            go.components.Add(comp);
            if (comp is Behaviour b && Live(go) && go.activeInHierarchy) Wake(b);
            return comp;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly) yield return f;
                }
            }
        }

        // What Unity's serializer does for a new component: null lists, arrays, strings and serializable classes become empty ones.
        static void FillSerialized(object comp)
        {
            foreach (var f in SerializedFields(comp.GetType()))
            {
                if (f.GetValue(comp) != null) continue;
                var ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(comp, "");
                else if (ft.IsArray) f.SetValue(comp, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(comp, Activator.CreateInstance(ft));
                else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.IsSerializable && !ft.IsAbstract)
                    f.SetValue(comp, ft.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(ft) : RuntimeHelpers.GetUninitializedObject(ft));
            }
        }

        // Awake on the first activation, then OnEnable when enabled.
        static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.m_Enabled && !b.enabledState && !b.destroyed && b.go.activeInHierarchy)
            {
                b.enabledState = true;
                Call(b, "OnEnable");
            }
        }

        static void Sleep(Behaviour b, bool stopRoutines)
        {
            if (b.enabledState)
            {
                b.enabledState = false;
                Call(b, "OnDisable");
            }
            if (stopRoutines && b is MonoBehaviour mb) StopCoroutines(mb);
        }

        internal static void Activate(GameObject go)
        {
            if (!Live(go) || !go.activeInHierarchy) return;
            foreach (var b in go.components.OfType<Behaviour>().ToList())
            {
                if (!go.activeInHierarchy) return;
                Wake(b);
            }
            foreach (var child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToList()) Sleep(b, true);
            foreach (var child in go.transform.children.ToList()) Deactivate(child.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (!Live(go)) return;
            if (nowActive) Activate(go);
            else Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!Live(b.go) || !b.go.activeInHierarchy) return;
            if (b.m_Enabled) Wake(b);
            else Sleep(b, false);
        }

        static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (var c in go.transform.children.ToList())
                foreach (var d in Hierarchy(c.gameObject)) yield return d;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            destroys.Add(new KeyValuePair<Object, float>(obj, delay > 0 ? Time.time + delay : float.NegativeInfinity));
        }

        internal static void DestroyNow(IEnumerable<Object> targets)
        {
            var comps = new List<Component>();
            var gos = new List<GameObject>();
            foreach (var obj in targets)
            {
                if (obj == null) continue;
                if (obj is GameObject go)
                {
                    foreach (var g in Hierarchy(go)) { gos.Add(g); comps.AddRange(g.components); }
                }
                else if (obj is Component c) comps.Add(c);
                else obj.destroyed = true;
            }
            foreach (var b in comps.OfType<Behaviour>()) if (b.go.activeInHierarchy && !b.destroyed) Sleep(b, true);
            foreach (var b in comps.OfType<Behaviour>()) if (b.awoken && !b.destroyed) Call(b, "OnDestroy");
            foreach (var c in comps)
            {
                c.destroyed = true;
                if (!(c is Transform)) c.go.components.Remove(c);
                if (c is MonoBehaviour mb) { StopCoroutines(mb); invokes.RemoveAll(i => i.owner == mb); }
            }
            foreach (var g in gos)
            {
                g.destroyed = true;
                g.transform.m_Parent?.children.Remove(g.transform);
                objects.Remove(g);
            }
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            // original must be a GameObject or a Component here, while Unity also clones other
            // objects such as ScriptableObjects.
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            building++;
            GameObject clone;
            try
            {
                clone = CloneTree(srcGo, map, pairs);
                foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
                clone.name = srcGo.name + "(Clone)";
                clone.isAsset = false;
                clone.dontDestroy = false;
                if (parent != null) clone.transform.SetParent(parent, false);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            }
            finally
            {
                building--;
            }
            Activate(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.active = src.active;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            if (src.transform is RectTransform srt) ((RectTransform)dst.transform).sizeDelta = srt.sizeDelta;
            foreach (var c in src.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = dst;
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                dst.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.m_Parent = dst.transform;
                dst.transform.children.Add(cc.transform);
            }
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            var type = value.GetType();
            if (type.IsClass && type.IsSerializable)
            {
                var copy = RuntimeHelpers.GetUninitializedObject(type);
                for (var t = type; t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, Remap(f.GetValue(value), map));
                return copy;
            }
            return value;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            // The routine starts here even if the owner's object is inactive, while Unity refuses
            // in that case and logs an error.
            var r = new Routine { owner = owner, body = body, handle = new Coroutine() };
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var r in routines.Where(r => r.owner == owner).ToList()) Finish(r);
        }

        static void Finish(Routine r)
        {
            routines.Remove(r);
            r.handle.done = true;
        }

        static bool Waiting(Routine r)
        {
            switch (r.waitFor)
            {
                case WaitForSeconds _: return Time.time < r.resumeAt;
                case CustomYieldInstruction c: return c.keepWaiting;
                case Coroutine c: return !c.done;
                case AsyncOperation op: return !op.isDone;
                default: return false;
            }
        }

        static void Step(Routine r)
        {
            r.steppedIn = frame;
            bool more = false;
            Run(() => more = r.body.MoveNext());
            if (!more || !routines.Contains(r))
            {
                Finish(r);
                return;
            }
            r.waitFor = r.body.Current;
            if (r.waitFor is WaitForSeconds w) r.resumeAt = Time.time + w.seconds;
            if (r.waitFor is IEnumerator nested && !(nested is CustomYieldInstruction)) r.waitFor = StartCoroutine(r.owner, nested);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + delay });
        }

        static List<Behaviour> Behaviours()
        {
            return objects.Where(o => Live(o) && o.activeInHierarchy).SelectMany(o => o.components.OfType<Behaviour>()).ToList();
        }

        static void Starts()
        {
            foreach (var b in Behaviours())
            {
                if (b.enabledState && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in Behaviours())
            {
                if (!b.isActiveAndEnabled) continue;
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
                if (b.isActiveAndEnabled) Call(b, message);
            }
        }

        // One frame of dt seconds of real time.
        internal static void Frame(float dt)
        {
            frame++;
            Time.unscaledDeltaTime = dt;
            Time.realtimeSinceStartup += dt;
            // dt is used whole here, while Unity caps each frame's advance at
            // Time.maximumDeltaTime, which also bounds the FixedUpdate steps below.
            var scaled = dt * Time.timeScale;
            var actions = nextFrame.ToList();
            nextFrame.Clear();
            Starts();
            fixedAccumulator += scaled;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                // Time.time keeps its value through these steps, while in Unity it reads as the
                // fixed time inside FixedUpdate.
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.time += scaled;
            Time.deltaTime = scaled;
            Broadcast("Update");
            // Coroutines resume below, after LateUpdate, while Unity resumes routines waiting on
            // null or WaitForSeconds after Update and before LateUpdate.
            Broadcast("LateUpdate");
            // a routine steps at most once a frame: one started in this frame resumes in the next
            foreach (var r in routines.ToList())
            {
                if (!routines.Contains(r)) continue;
                if (r.owner.destroyed || !r.owner.go.activeInHierarchy) { Finish(r); continue; }
                if (!Waiting(r) && r.steppedIn != frame) Step(r);
            }
            foreach (var inv in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(inv);
                // A method that cannot be found is skipped silently here, while Unity logs an
                // error for it.
                if (!inv.owner.destroyed) Call(inv.owner, inv.method);
            }
            foreach (var a in actions) Run(a);
            var due = destroys.Where(d => d.Value <= Time.time).ToList();
            foreach (var d in due) destroys.Remove(d);
            DestroyNow(due.Select(d => d.Key));
            SceneManagement.SceneManager.FrameEnd();
            Input.FrameEnd();
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }
}
