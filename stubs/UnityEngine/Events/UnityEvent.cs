// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent(<T0>) with
// runtime listeners (AddListener/RemoveListener/RemoveAllListeners/Invoke, as each type uses them). Listeners run in the
// engine's synchronization context, so awaits in click handlers resume inside the frame loop.
// Runtime listeners are not serialized, so Instantiate does not copy them (as in Unity); the
// listeners the editor binds are (AddPersistentListener, stand-in only): a copy calls the copy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string method;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> m_Listeners = new List<Delegate>();
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>Stand-in only (not Unity API): a listener as the editor binds it, a public
        /// method of a scene or prefab object by name; serialized, so Instantiate copies it.</summary>
        public void AddPersistentListener(Object target, string method) =>
            m_PersistentCalls.Add(new PersistentCall { target = target, method = method });
        internal void Add(Delegate d) { (m_Listeners ??= new List<Delegate>()).Add(d); }
        internal void Remove(Delegate d) { int i = m_Listeners?.LastIndexOf(d) ?? -1; if (i >= 0) m_Listeners.RemoveAt(i); }
        public void RemoveAllListeners() => m_Listeners?.Clear();
        internal void Raise(Action<Delegate> call, params object[] args)
        {
            using (EngineCore.EnterContext())
            {
                foreach (var p in m_PersistentCalls.ToArray())
                    if (p.target != null)
                        try
                        {
                            var m = p.target.GetType().GetMethod(p.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                            if (m != null) m.Invoke(p.target, null);
                            else p.target.GetType().GetMethod(p.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(p.target, args);
                        }
                        catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
                if (m_Listeners == null) return;
                foreach (var d in m_Listeners.ToArray())
                    try { call(d); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Raise(d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 a) => Raise(d => ((UnityAction<T0>)d)(a), a);
    }
}
