// Stand-in for Unity's player loop (not Unity API): EngineLoop runs frames of fixed virtual time
// (FixedUpdate + physics, Start, Update, coroutines, Invokes, queued async continuations, the
// Updated event, LateUpdate, end-of-frame coroutines, destroys). EngineCore keeps the live
// objects and finds message methods (Awake, Update, OnTriggerEnter...) by name, private ones too.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Each Step advances the clock by exactly this amount, so frames run on virtual time,
        /// unlike Unity, where the time between frames follows the real clock and varies.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        public static event Action Updated;

        public static void Step()
        {
            using (EngineCore.EnterContext())
            {
                EngineCore.RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
                EngineCore.RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
                Time.Advance(FrameTime);
                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f && Time.fixedDeltaTime > 0)
                {
                    Time.fixedTime += Time.fixedDeltaTime; Time.m_InFixed = true;
                    try { EngineCore.Each("FixedUpdate"); Physics.Step(Time.fixedDeltaTime); EngineCore.RunCoroutines(EngineCore.WaitFixed); }
                    finally { Time.m_InFixed = false; }
                }
                foreach (var mb in EngineCore.Behaviours.ToArray())
                    if (mb.m_Live && !mb.m_Started && !mb.m_Destroyed) { mb.m_Started = true; EngineCore.SendMessage(mb, "Start"); }
                EngineCore.Each("Update");
                EngineCore.RunInvokes();
                EngineCore.RunCoroutines(EngineCore.WaitFrame);
                AsyncOperation.PollAll();
                EngineCore.Context.RunQueued();
                try { Updated?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                EngineCore.Each("LateUpdate");
                EngineCore.RunCoroutines(EngineCore.WaitEndOfFrame);
                EngineCore.RunDestroys();
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Reset()
        {
            using (EngineCore.EnterContext())
            {
                foreach (var go in EngineCore.GameObjects.ToArray()) if (go.transform.m_Parent == null) EngineCore.DestroyNow(go);
                EngineCore.GameObjects.Clear(); EngineCore.Behaviours.Clear(); EngineCore.Coroutines.Clear(); EngineCore.Invokes.Clear();
                EngineCore.Destroys.Clear(); EngineCore.ScriptableObjects.Clear(); EngineCore.Context.Clear();
                Physics.Clear(); AsyncOperation.ClearPending(); Resources.ClearCache(); PlayerPrefs.ClearCache();
                Time.ResetClock(); Updated = null; SceneManagement.SceneManager.ResetScene();
            }
        }
    }

    internal sealed class EngineInvoke { public MonoBehaviour Owner; public string Method; public float Time, Repeat; }

    internal static class EngineCore
    {
        public static readonly List<GameObject> GameObjects = new List<GameObject>();
        public static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        public static readonly List<ScriptableObject> ScriptableObjects = new List<ScriptableObject>();
        public static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        public static readonly List<EngineInvoke> Invokes = new List<EngineInvoke>();
        public static readonly List<KeyValuePair<Object, float>> Destroys = new List<KeyValuePair<Object, float>>();
        public static readonly EngineSyncContext Context = new EngineSyncContext();

        public static void Register(GameObject go) { GameObjects.Add(go); RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad); }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        public static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; if (mi.GetParameters().Length == 0) break; }
                if (m != null) break;
            }
            return s_Methods[(type, name)] = m;
        }
        public static object SendMessage(Object target, string name, object arg = null, bool startCoroutine = true)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            object r = null;
            using (EnterContext())
            {
                try { r = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
                catch (ArgumentException e) { Debug.LogException(e); return null; }
            }
            if (startCoroutine && r is IEnumerator en && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) StartCoroutine(mb, en, name);
            return r;
        }
        public static void Each(string name)
        {
            foreach (var mb in Behaviours.ToArray())
                if (mb.m_Live && mb.m_Started && !mb.m_Destroyed && FindMethod(mb.GetType(), name) != null) SendMessage(mb, name);
        }

        // ---- activity ----
        public static void RefreshTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) c.RefreshState();
            foreach (var ch in go.transform.m_Children.ToArray()) RefreshTree(ch.gameObject);
        }

        // ---- destroy ----
        public static void ScheduleDestroy(Object o, float time, bool delayed)
        {
            foreach (var d in Destroys) if (ReferenceEquals(d.Key, o) && !delayed) return;
            Destroys.Add(new KeyValuePair<Object, float>(o, delayed ? time : float.MinValue));
        }
        public static void RunDestroys()
        {
            var due = Destroys.FindAll(d => d.Value <= Time.time);
            Destroys.RemoveAll(d => d.Value <= Time.time);
            foreach (var d in due) if (!d.Key.m_Destroyed) DestroyNow(d.Key);
        }
        public static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go)
            {
                var all = new List<GameObject>(); Collect(go, all);
                foreach (var g in all) foreach (var c in g.m_Components) if (c is MonoBehaviour mb && mb.m_Live) { mb.m_Live = false; SendMessage(mb, "OnDisable"); }
                foreach (var g in all) foreach (var c in g.m_Components.ToArray()) if (c is MonoBehaviour mb && mb.m_Awoken) SendMessage(mb, "OnDestroy");
                go.transform.SetParentRaw(null);
                foreach (var g in all)
                {
                    foreach (var c in g.m_Components) { Forget(c); c.m_Destroyed = true; }
                    g.m_Destroyed = true; GameObjects.RemoveAll(x => ReferenceEquals(x, g));
                }
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) { if (mb.m_Live) { mb.m_Live = false; SendMessage(mb, "OnDisable"); } if (mb.m_Awoken) SendMessage(mb, "OnDestroy"); }
                Forget(c); c.m_Destroyed = true; c.m_GameObject?.m_Components.Remove(c);
            }
            else
            {
                if (o is ScriptableObject so) { SendMessage(so, "OnDisable"); SendMessage(so, "OnDestroy"); ScriptableObjects.Remove(so); }
                o.m_Destroyed = true;
            }
        }
        static void Collect(GameObject go, List<GameObject> all) { all.Add(go); foreach (var ch in go.transform.m_Children) Collect(ch.gameObject, all); }
        static void Forget(Component c)
        {
            c.OnRemoved();
            if (c is MonoBehaviour mb) { StopCoroutines(mb, null); Invokes.RemoveAll(i => i.Owner == mb); }
        }

        // ---- find ----
        public static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject)) { foreach (var g in GameObjects.ToArray()) if (!g.m_Destroyed && (includeInactive || g.activeInHierarchy)) yield return g; yield break; }
            if (typeof(ScriptableObject).IsAssignableFrom(type)) { foreach (var s in ScriptableObjects.ToArray()) if (type.IsInstanceOfType(s)) yield return s; yield break; }
            foreach (var g in GameObjects.ToArray())
                if (!g.m_Destroyed && (includeInactive || g.activeInHierarchy))
                    foreach (var c in g.m_Components.ToArray()) if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
        }

        // ---- coroutines ----
        public const int WaitFrame = 0, WaitFixed = 1, WaitEndOfFrame = 2;
        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_Method = method };
            co.m_Stack.Push(routine); Coroutines.Add(co);
            Advance(co);
            return co;
        }
        public static void StopCoroutine(Coroutine co) { co.m_Done = true; Coroutines.Remove(co); }
        public static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var co in Coroutines.ToArray()) if (co.m_Owner == owner && (match == null || match(co))) StopCoroutine(co);
        }
        public static void RunCoroutines(int phase)
        {
            foreach (var co in Coroutines.ToArray())
            {
                if (co.m_Done || co.m_Phase != phase) continue;
                if (phase == WaitFrame && co.m_Frame >= Time.frameCount) continue;
                if (co.m_Until != null && !co.m_Until()) continue;
                Advance(co);
            }
        }
        static void Advance(Coroutine co)
        {
            using (EnterContext())
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek(); bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); StopCoroutine(co); return; }
                if (co.m_Done) return;
                if (!moved) { co.m_Stack.Pop(); if (co.m_Stack.Count == 0) { StopCoroutine(co); return; } continue; }
                var y = top.Current; co.m_Phase = WaitFrame; co.m_Frame = Time.frameCount; co.m_Until = null;
                switch (y)
                {
                    case WaitForSeconds ws: { float end = Time.time + ws.m_Seconds; co.m_Until = () => Time.time >= end; return; }
                    case WaitForEndOfFrame _: co.m_Phase = WaitEndOfFrame; return;
                    case WaitForFixedUpdate _: co.m_Phase = WaitFixed; return;
                    case Coroutine other: co.m_Until = () => other.m_Done; return;
                    case AsyncOperation op: co.m_Until = () => op.isDone; return;
                    case IEnumerator nested: co.m_Stack.Push(nested); continue;
                    default: return;
                }
            }
        }

        // ---- invokes ----
        public static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            if (FindMethod(owner.GetType(), method) == null) { Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{method} couldn't be called."); return; }
            Invokes.Add(new EngineInvoke { Owner = owner, Method = method, Time = Time.time + Math.Max(0, time), Repeat = repeat });
        }
        public static void RunInvokes()
        {
            foreach (var inv in Invokes.ToArray())
            {
                if (inv.Time > Time.time || !Invokes.Contains(inv)) continue;
                if (inv.Repeat > 0) inv.Time += inv.Repeat; else Invokes.Remove(inv);
                if (!inv.Owner.m_Destroyed) SendMessage(inv.Owner, inv.Method);
            }
        }

        // ---- synchronization context: async continuations of game code run inside the frame loop ----
        public static ContextScope EnterContext()
        {
            var prev = SynchronizationContext.Current;
            if (prev == Context) return default(ContextScope);
            SynchronizationContext.SetSynchronizationContext(Context);
            return new ContextScope { m_Prev = prev, m_Set = true };
        }
        public struct ContextScope : IDisposable
        {
            internal SynchronizationContext m_Prev; internal bool m_Set;
            public void Dispose() { if (m_Set) SynchronizationContext.SetSynchronizationContext(m_Prev); }
        }

        // ---- RuntimeInitializeOnLoadMethod ----
        static readonly HashSet<Assembly> s_Scanned = new HashSet<Assembly>();
        static readonly List<(MethodInfo, RuntimeInitializeLoadType)> s_Inits = new List<(MethodInfo, RuntimeInitializeLoadType)>();
        static int s_AsmCount;
        public static void RunInitializers(RuntimeInitializeLoadType when)
        {
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            if (asms.Length == s_AsmCount && s_Inits.Count == 0) return;
            s_AsmCount = asms.Length;
            foreach (var asm in asms)
            {
                if (asm.IsDynamic || !s_Scanned.Add(asm)) continue;
                var n = asm.GetName().Name; if (n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n == "netstandard" || n == "mscorlib") continue;
                Type[] types; try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
                foreach (var t in types)
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        foreach (RuntimeInitializeOnLoadMethodAttribute a in m.GetCustomAttributes(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                            s_Inits.Add((m, a.loadType));
            }
            foreach (var (m, t) in s_Inits.ToArray())
                if (t == when)
                {
                    s_Inits.Remove((m, t));
                    try { m.Invoke(null, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
        }
    }

    internal sealed class EngineSyncContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback, object)> m_Queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        public override void Post(SendOrPostCallback d, object state) => m_Queue.Enqueue((d, state));
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public override SynchronizationContext CreateCopy() => this;
        public void RunQueued()
        {
            int n = m_Queue.Count;
            while (n-- > 0 && m_Queue.TryDequeue(out var item))
                try { item.Item1(item.Item2); } catch (Exception e) { Debug.LogException(e); }
        }
        public void Clear() { while (m_Queue.TryDequeue(out _)) { } }
    }
}
