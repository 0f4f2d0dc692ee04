// Stand-in for the Unity engine: the world behind the stand-in (objects, messages, frames, scenes, copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>(); // all but transforms, in creation order
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly SceneData keep = new SceneData { name = "DontDestroyOnLoad", loaded = true };
        internal static SceneData active, building;
        internal static readonly List<Action> sceneOps = new List<Action>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static FrameContext context = new FrameContext();

        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // ---- messages ----

        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        // The method of that name on the class or a base class, most derived first, any access level.
        static MethodInfo Method(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name, withArg), out var found)) return found;
            for (var t = type; found == null && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(All))
                    if (m.Name == name && (m.GetParameters().Length == 0 || withArg && m.GetParameters().Length == 1))
                        if (found == null || m.GetParameters().Length == 1) found = m;
            return methods[(type, name, withArg)] = found;
        }

        internal static bool Send(Component c, string name, object arg = null, bool withArg = false)
        {
            var m = Method(c.GetType(), name, withArg);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (ArgumentException e) { LogException(e); }
            return true;
        }

        internal static void LogException(Exception e)
        {
            // Only the first line of the stack trace is logged with the message, unlike Unity's
            // Debug.LogException, which logs the whole trace.
            var at = e.StackTrace?.Split('\n')[0].Trim();
            Debug.LogError($"{e.GetType().Name}: {e.Message}{(at != null ? " " + at : "")}");
        }

        // ---- components and activity ----

        internal static void Attach(GameObject g, Component c)
        {
            c.gameObject = g;
            g.comps.Add(c);
            if (!(c is Transform)) comps.Add(c);
        }

        // Awake once and OnEnable, when the object is active; held back while a scene is being built.
        internal static void Wake(Component c)
        {
            var g = c.gameObject;
            if (building != null || c.destroyed || !g.activeInHierarchy || g.isAsset) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (!c.enabledCalled && (!(c is Behaviour b) || b.enabled) && !c.destroyed && g.activeInHierarchy)
            {
                c.enabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Enable(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) Wake(c);
            foreach (var k in g.transform.kids.ToArray()) if (k.gameObject.activeSelf) Enable(k.gameObject);
        }

        internal static void Disable(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
            {
                if (c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (var k in g.transform.kids.ToArray()) if (k.gameObject.activeSelf) Disable(k.gameObject);
        }

        static readonly Dictionary<Type, List<Type>> required = new Dictionary<Type, List<Type>>();

        // The types named by [RequireComponent] on the class or its base classes.
        internal static List<Type> Required(Type type)
        {
            if (required.TryGetValue(type, out var list)) return list;
            list = new List<Type>();
            for (var t = type; t != null; t = t.BaseType)
                foreach (var a in t.GetCustomAttributes(false))
                    if (a.GetType().Name == "RequireComponent")
                        foreach (var f in a.GetType().GetFields()) if (f.GetValue(a) is Type r) list.Add(r);
            return required[type] = list;
        }

        internal static void MakeRect(GameObject g)
        {
            var old = g.transform;
            if (old is RectTransform) return;
            var r = new RectTransform { gameObject = g, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale, parentT = old.parentT, kids = old.kids };
            foreach (var k in r.kids) k.parentT = r;
            if (r.parentT != null) r.parentT.kids[r.parentT.kids.IndexOf(old)] = r;
            g.comps[0] = r;
            old.destroyed = true;
        }

        internal static void Collect<T>(GameObject g, List<T> list)
        {
            if (!g.activeInHierarchy) return;
            foreach (var c in g.comps) if (c is T t) list.Add(t);
            foreach (var k in g.transform.kids) Collect(k.gameObject, list);
        }

        // By name, or by a path "a/b/c" of names up from the object ("/a/b": from a root).
        internal static GameObject Find(string path, bool inactive)
        {
            var parts = path.Trim('/').Split('/');
            foreach (var g in objects)
            {
                if (g.isAsset || !inactive && !g.activeInHierarchy) continue;
                var t = g.transform;
                int i = parts.Length - 1;
                for (; i >= 0 && t != null && t.name == parts[i]; i--) t = t.parent;
                if (i < 0 && (!path.StartsWith("/") || t == null)) return g;
            }
            return null;
        }

        // ---- destroying ----

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy && !g.isAsset) Disable(g);
                g.transform.parentT?.kids.Remove(g.transform);
                Kill(g);
            }
            else if (o is Transform) Debug.LogError("Can't destroy Transform component.");
            else if (o is Component c)
            {
                if (c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
                comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) if (c.awoken) Send(c, "OnDestroy");
            foreach (var k in g.transform.kids.ToArray()) Kill(k.gameObject);
            foreach (var c in g.comps) { c.destroyed = true; comps.Remove(c); }
            g.destroyed = true;
            objects.Remove(g);
        }

        static void RunDestroys()
        {
            for (var due = destroys.FindAll(d => d.at <= Time.time); due.Count > 0; due = destroys.FindAll(d => d.at <= Time.time))
            {
                destroys.RemoveAll(d => d.at <= Time.time);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        // ---- scenes ----

        internal static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in scenes.ToArray()) Unload(s);
                foreach (var g in objects.ToArray())
                    if (!g.destroyed && g.transform.parent == null && !g.asset && g.sceneData == null) DestroyNow(g);
            }
            var sd = new SceneData { name = name, loaded = true };
            scenes.Add(sd);
            if (mode == LoadSceneMode.Single || active == null) active = sd;
            building = sd;
            try { if (builders.TryGetValue(name, out var build)) build(); }
            catch (Exception e) { LogException(e); }
            finally { building = null; }
            for (int i = 0; i < comps.Count; i++) Wake(comps[i]);
            SceneManager.Loaded(sd, mode);
        }

        internal static void Unload(SceneData s)
        {
            if (s == null || !s.loaded) return;
            s.loaded = false;
            scenes.Remove(s);
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parent == null && g.sceneData == s) DestroyNow(g);
            if (active == s) active = scenes.Count > 0 ? scenes[0] : null;
        }

        // ---- coroutines ----

        // Runs the coroutine to its next yield; nested enumerators run in place.
        internal static void Step(Coroutine co)
        {
            while (co.stack.Count > 0 && !co.done)
            {
                var it = co.stack.Peek();
                bool more;
                co.running = true;
                try { more = it.MoveNext(); }
                catch (Exception e) { LogException(e); co.running = false; Stop(co); return; }
                co.running = false;
                if (co.done) break;
                if (!more) { co.stack.Pop(); continue; }
                if (it.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = it.Current;
                if (co.wait is WaitForSeconds w) co.until = Time.time + w.seconds;
                return;
            }
            Stop(co);
        }

        // Stopped coroutines are disposed, so their finally blocks run.
        internal static void Stop(Coroutine co)
        {
            co.done = true;
            co.owner.routines.Remove(co);
            if (co.running) return;
            while (co.stack.Count > 0)
                try { (co.stack.Pop() as IDisposable)?.Dispose(); } catch (Exception e) { LogException(e); }
        }

        static void RunCoroutines()
        {
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour mb && mb.routines.Count > 0)
                    foreach (var co in mb.routines.ToArray())
                    {
                        if (co.done) continue;
                        bool ready;
                        try
                        {
                            ready = co.wait switch
                            {
                                WaitForSeconds _ => Time.time >= co.until,
                                WaitUntil u => u.predicate(),
                                Coroutine other => other.done,
                                _ => true,
                            };
                        }
                        catch (Exception e) { LogException(e); Stop(co); continue; }
                        if (ready) Step(co);
                    }
        }

        // ---- the frame ----

        static bool Live(Component c) => !c.destroyed && c.awoken && (!(c is Behaviour b) || b.enabled) && c.gameObject.activeInHierarchy;

        static void Start(Component c)
        {
            c.started = true;
            Send(c, "Start");
        }

        internal static void Frame(float dt, HashSet<string> keys)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Input.keys = keys;
            foreach (var c in comps.ToArray()) if (!c.started && Live(c)) Start(c);
            // Physics steps once per frame with the scaled frame time, before Update, and no
            // FixedUpdate message is sent, unlike Unity, which steps physics on a fixed timestep
            // that can run zero or several times a frame.
            foreach (var c in comps.ToArray()) if (c is Rigidbody2D rb && Live(rb)) rb.Step(Time.deltaTime);
            // Only Start and Update are sent each frame, with no LateUpdate, unlike Unity, which
            // sends LateUpdate after all Update calls.
            foreach (var c in comps.ToArray())
                if (Live(c))
                {
                    if (!c.started) Start(c);
                    if (Live(c)) Send(c, "Update");
                }
            RunCoroutines();
            context.Run();
            RunDestroys();
            var ops = sceneOps.ToArray();
            sceneOps.Clear();
            foreach (var op in ops) op();
            RunDestroys();
            Input.keys = new HashSet<string>();
        }

        // ---- Instantiate ----

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            var src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(src, map);
            foreach (var pair in map)
                if (pair.Key is Component from) CopyFields(from, pair.Value, map, 0);
            var t = root.transform;
            root.name = src.name + "(Clone)";
            if (parent != null) { t.parentT = parent; parent.kids.Add(t); }
            else if (position.HasValue) { t.localPosition = position.Value; t.localRotation = rotation; }
            else t.localPosition = src.transform.position;
            root.activeSelf = src.activeSelf;
            if (root.activeInHierarchy) Enable(root);
            return (T)map[original];
        }

        // Objects and components of the copy, made without messages (its root is inactive meanwhile).
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, activeSelf = false };
            if (src.transform is RectTransform) MakeRect(g);
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.comps)
                if (!(c is Transform))
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    Attach(g, copy);
                    map[c] = copy;
                }
            foreach (var k in src.transform.kids)
            {
                var kid = CopyTree(k.gameObject, map);
                kid.activeSelf = k.gameObject.activeSelf;
                kid.transform.parentT = g.transform;
                g.transform.kids.Add(kid.transform);
            }
            return g;
        }

        static readonly object Skip = new object();

        // Copies the serialized fields: all but [NonSerialized], readonly and delegate ones; engine bookkeeping is left out.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (var t = from.GetType(); t != null; t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
                foreach (var f in t.GetFields(All))
                {
                    // Private fields are copied whether or not they carry [SerializeField], unlike
                    // Unity's Instantiate, which copies only public or [SerializeField] fields and
                    // leaves other private fields at their initial values.
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    var v = Copy(f.GetValue(from), map, depth);
                    if (v != Skip) f.SetValue(to, v);
                }
            }
        }

        // Engine objects of the copied hierarchy map to their copies, others are kept; arrays, lists
        // and [Serializable] classes are copied; other values keep the new instance's initial value.
        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Delegate _: return Skip;
                case string _: return v;
            }
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (depth > 10) return Skip;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var x = Copy(a.GetValue(i), map, depth + 1); r.SetValue(x == Skip ? null : x, i); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) { var y = Copy(x, map, depth + 1); if (y != Skip) list.Add(y); }
                return list;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("System")) return Skip;
            var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, n, map, depth + 1);
            return n;
        }
    }

    // Continuations posted here (e.g. after an awaited Task.Delay) run in the next frame, on the frame's thread.
    internal sealed class FrameContext : SynchronizationContext
    {
        readonly List<(SendOrPostCallback d, object state)> queue = new List<(SendOrPostCallback, object)>();
        public override void Post(SendOrPostCallback d, object state) { lock (queue) queue.Add((d, state)); }
        public override SynchronizationContext CreateCopy() => this;

        internal void Run()
        {
            (SendOrPostCallback d, object state)[] now;
            lock (queue) { now = queue.ToArray(); queue.Clear(); }
            foreach (var (d, state) in now)
                try { d(state); } catch (Exception e) { World.LogException(e); }
        }
    }
}
