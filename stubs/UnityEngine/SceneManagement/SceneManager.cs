// Stand-in for Unity's SceneManager, Scene and LoadSceneMode. There are no scene files: the host
// builds scenes in code. The active scene is "Game", build index 0; the code only listens to
// sceneLoaded, which nothing here raises since no scene is loaded.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { }

    public struct Scene
    {
        internal string m_Name; internal int m_Index;
        public int buildIndex => m_Index;
    }

    public static class SceneManager
    {
        static Scene s_Active = new Scene { m_Name = "Game", m_Index = 0 };
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => s_Active;
        internal static void ResetScene() { s_Active = new Scene { m_Name = "Game", m_Index = 0 }; sceneLoaded = null; }
    }
}
