// Stand-in for Unity's SceneManager, Scene and LoadSceneMode. There are no scene files: the host
// builds scenes in code. LoadScene(Single) destroys every root object not marked
// DontDestroyOnLoad, makes the named scene active and raises sceneLoaded (where the host may
// build it); Additive only raises sceneLoaded. The first scene is "Game", build index 0.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_Name; internal int m_Index;
        public string name => m_Name;
        public int buildIndex => m_Index;
        public GameObject[] GetRootGameObjects() => EngineCore.GameObjects.FindAll(g => g.transform.m_Parent == null && !g.m_DontDestroy).ToArray();
    }

    public static class SceneManager
    {
        static Scene s_Active = new Scene { m_Name = "Game", m_Index = 0 };
        static readonly List<string> s_Names = new List<string> { "Game" };
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => s_Active;
        internal static void ResetScene() { s_Active = new Scene { m_Name = "Game", m_Index = 0 }; sceneLoaded = null; }

        public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single) => Load(index < s_Names.Count ? s_Names[index] : "Scene" + index, index, mode);
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int i = s_Names.IndexOf(name); if (i < 0) { s_Names.Add(name); i = s_Names.Count - 1; }
            Load(name, i, mode);
        }
        static void Load(string name, int index, LoadSceneMode mode)
        {
            var scene = new Scene { m_Name = name, m_Index = index };
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in s_Active.GetRootGameObjects()) EngineCore.DestroyNow(go);
                s_Active = scene;
            }
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
