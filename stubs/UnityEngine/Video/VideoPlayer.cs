// Stand-in for Unity's VideoPlayer (UnityEngine.Video): nothing is decoded or shown. A disabled
// player does not prepare or play (a warning, as in Unity). Prepare succeeds on the next frame
// when url names an existing file (file:// or a path) and raises prepareCompleted, else raises
// errorReceived. the length is read from the MP4 header when present;
// a playing video advances on the virtual clock and raises loopPointReached at its end.
using System;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public event EventHandler prepareCompleted, loopPointReached;
        public event ErrorEventHandler errorReceived;

        [SerializeField] private string m_Url;
        [SerializeField] private VideoSource m_Source = VideoSource.VideoClip;
        [SerializeField] private bool m_PlayOnAwake = true, m_IsLooping;
        [SerializeField] private RenderTexture m_TargetTexture;
        [NonSerialized] private bool m_Preparing, m_Prepared, m_Playing, m_PlayWhenReady, m_WasLive;
        [NonSerialized] private double m_Time, m_Length;

        public string url { get { return m_Url; } set { if (m_Url != value) { m_Url = value; Unprepare(); } } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
        public bool isPrepared => m_Prepared;
        public bool isPlaying => m_Playing;

        void Unprepare() { m_Prepared = m_Playing = m_Preparing = false; m_Time = 0; }
        internal override void RefreshState()
        {
            bool live = isActiveAndEnabled; if (live == m_WasLive) return; m_WasLive = live;
            if (!live) { EngineLoop.Updated -= Tick; Unprepare(); return; }
            EngineLoop.Updated += Tick;
            if (m_PlayOnAwake && !string.IsNullOrEmpty(m_Url)) Play();
        }

        public void Prepare()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Cannot prepare a disabled VideoPlayer"); return; }
            if (m_Prepared || m_Preparing) return;
            m_Preparing = true; EngineLoop.Updated -= Tick; EngineLoop.Updated += Tick;
        }
        public void Play() { if (m_Prepared) Begin(); else { m_PlayWhenReady = true; Prepare(); } }
        void Begin() { m_Playing = true; m_PlayWhenReady = false; }

        void Tick()
        {
            if (m_Destroyed) { EngineLoop.Updated -= Tick; return; }
            if (m_Preparing)
            {
                m_Preparing = false;
                string path = m_Source == VideoSource.Url || !string.IsNullOrEmpty(m_Url) ? m_Url : null;
                if (!string.IsNullOrEmpty(path) && path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = new Uri(path).LocalPath;
                if (string.IsNullOrEmpty(path) || !File.Exists(path)) { m_PlayWhenReady = false; errorReceived?.Invoke(this, "VideoPlayer cannot play url : " + m_Url); return; }
                m_Length = Mp4Length(path); m_Prepared = true;
                prepareCompleted?.Invoke(this);
                if (m_PlayWhenReady) Begin();
                return;
            }
            if (!m_Playing) return;
            m_Time += Time.deltaTime;
            if (m_Length > 0 && m_Time >= m_Length)
            {
                if (m_IsLooping) m_Time -= m_Length; else { m_Time = m_Length; m_Playing = false; }
                loopPointReached?.Invoke(this);
            }
        }

        // Reads the duration from the "mvhd" box of an MP4/MOV file; 0 when there is none.
        static double Mp4Length(string path)
        {
            try
            {
                var b = File.ReadAllBytes(path);
                for (int i = 4; i + 32 < b.Length; i++)
                {
                    if (b[i] != 'm' || b[i + 1] != 'v' || b[i + 2] != 'h' || b[i + 3] != 'd') continue;
                    int v = b[i + 4]; int o = i + 8 + (v == 1 ? 16 : 8);
                    long scale = U(b, o, 4), dur = v == 1 ? U(b, o + 4, 8) : U(b, o + 4, 4);
                    return scale > 0 ? (double)dur / scale : 0;
                }
            }
            catch (IOException) { }
            return 0;
        }
        static long U(byte[] b, int o, int n) { long r = 0; for (int i = 0; i < n; i++) r = r << 8 | b[o + i]; return r; }
    }
}
