// Stand-in for Unity's MonoBehaviour: the lifecycle state (Awake once, OnEnable/OnDisable as it
// goes active or inactive, Start before the first Update), coroutines and Invoke, all run by
// EngineLoop on virtual time. Coroutines stop when the GameObject goes inactive or is destroyed.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started, m_Live;

        internal override void OnAttached() { EngineCore.Behaviours.Add(this); }
        internal override void OnRemoved() { EngineCore.Behaviours.Remove(this); }

        internal override void RefreshState()
        {
            if (m_Destroyed || m_GameObject == null) return;
            if (!m_GameObject.activeInHierarchy)
            {
                if (m_Live) { m_Live = false; EngineCore.SendMessage(this, "OnDisable"); }
                EngineCore.StopCoroutines(this, null);
                return;
            }
            if (!m_Awoken)
            {
                m_Awoken = true; EngineCore.SendMessage(this, "Awake");
                if (m_Destroyed || !m_GameObject.activeInHierarchy) return;
            }
            if (enabled && !m_Live) { m_Live = true; EngineCore.SendMessage(this, "OnEnable"); }
            else if (!enabled && m_Live) { m_Live = false; EngineCore.SendMessage(this, "OnDisable"); }
        }

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => EngineCore.StartCoroutine(this, routine, null);
        public void StopCoroutine(Coroutine routine) { if (routine != null) EngineCore.StopCoroutine(routine); }
        public void StopAllCoroutines() { EngineCore.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) => EngineCore.AddInvoke(this, methodName, time, -1f);
        public void CancelInvoke() => EngineCore.Invokes.RemoveAll(i => i.Owner == this);
        public void CancelInvoke(string methodName) => EngineCore.Invokes.RemoveAll(i => i.Owner == this && i.Method == methodName);
    }
}
