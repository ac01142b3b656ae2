// Stand-in for Unity's coroutine types: Coroutine (a running routine, stepped by EngineLoop),
// YieldInstruction, WaitForSeconds (scaled time), WaitForEndOfFrame, WaitForFixedUpdate,
// CustomYieldInstruction, WaitUntil and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner; internal IEnumerator m_Root; internal string m_Method;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done; internal int m_Phase, m_Frame; internal Func<bool> m_Until;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    /// <summary>
    /// Only isDone and completed exist here; Unity's AsyncOperation also has progress, priority and
    /// allowSceneActivation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();
        Action<AsyncOperation> m_Completed;
        internal void Track() { s_Pending.Add(this); }
        internal virtual bool Ready => true;
        internal static void PollAll() { foreach (var op in s_Pending.ToArray()) if (op.isDone || op.Ready) { s_Pending.Remove(op); op.Complete(); } }
        internal static void ClearPending() => s_Pending.Clear();
        public bool isDone { get; private set; }
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }
        internal void Complete()
        {
            if (isDone) return;
            isDone = true; var c = m_Completed; m_Completed = null;
            using (EngineCore.EnterContext()) try { c?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
