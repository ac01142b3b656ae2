// Stand-in for Unity's AudioClip and AudioSource: nothing is heard. A source keeps its clip and
// settings and the time Play (or playing on awake when it becomes active) started it; Stop clears it.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f, m_Pitch = 1f;
        [SerializeField] private bool m_Loop, m_PlayOnAwake = true;
        [System.NonSerialized] private float m_PlayStart = -1f;
        [System.NonSerialized] private bool m_WasLive;
        internal override void RefreshState()
        {
            bool live = isActiveAndEnabled; if (live == m_WasLive) return; m_WasLive = live;
            if (!live) Stop(); else if (m_PlayOnAwake && m_Clip != null) Play();
        }
        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public void Play() { m_PlayStart = Time.time; }
        public void PlayDelayed(float delay) { m_PlayStart = Time.time + delay; }
        public void Stop() { m_PlayStart = -1f; }
    }
}
