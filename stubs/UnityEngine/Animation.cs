// Stand-in for Unity's Animator, RuntimeAnimatorController and ParticleSystem.
// Nothing is animated or emitted: the Animator keeps its parameters (SetTrigger sets a trigger
// until ResetTrigger) and the state it was last told to Play/CrossFade, whose normalizedTime runs
// from the moment it was entered (1 s per loop). A ParticleSystem keeps its settings and plays
// (on activation when playOnAwake) for main.duration, or for ever when looping.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;
        [NonSerialized] private Dictionary<int, object> m_Params = new Dictionary<int, object>();
        [NonSerialized] private string m_State;
        [NonSerialized] private float m_StateStart;

        public static int StringToHash(string name) { unchecked { int h = 23; foreach (var c in name) h = h * 31 + c; return h; } }
        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; m_Params.Clear(); m_State = null; } }

        T Get<T>(int id) => m_Params.TryGetValue(id, out var v) && v is T t ? t : default(T);
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => m_Params[id] = true;
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => m_Params[id] = false;
        public void SetFloat(string name, float v) => m_Params[StringToHash(name)] = v;
        public void SetFloat(int id, float v) => m_Params[id] = v;
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public float GetFloat(int id) => Get<float>(id);
        /// <summary>
        /// The layer argument is ignored and one state is kept for the whole Animator, whereas
        /// Unity keeps a current state for each layer.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { m_State = stateName; m_StateStart = Time.time - normalizedTime; }
        /// <summary>
        /// The switch happens at once because the transition duration is ignored; Unity blends the
        /// two states over that time.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) => Play(stateName, layer, normalizedTimeOffset);
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true, m_PlayOnAwake = true;
        [NonSerialized] private float m_PlayStart = -1f;
        [NonSerialized] private bool m_WasActive;

        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem s) { this.s = s; }
            public float duration { get { return s.m_Duration; } set { s.m_Duration = value; } }
        }
        internal override void RefreshState()
        {
            bool active = gameObject.activeInHierarchy; if (active == m_WasActive) return; m_WasActive = active;
            if (!active) m_PlayStart = -1f; else if (m_PlayOnAwake) Play(false);
        }
        public MainModule main => new MainModule(this);
        public float time => m_PlayStart < 0 ? 0 : Time.time - m_PlayStart;
        public bool isPlaying => m_PlayStart >= 0 && (m_Loop || time < m_Duration);
        IEnumerable<ParticleSystem> Systems(bool children) => children ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) if (!p.isPlaying) p.m_PlayStart = Time.time; }
        public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.m_PlayStart = -1f; }
        /// <summary>
        /// The body is empty and clears nothing; Unity's Clear removes the live particles.
        /// </summary>
        public void Clear(bool withChildren = true) { }
    }
}
