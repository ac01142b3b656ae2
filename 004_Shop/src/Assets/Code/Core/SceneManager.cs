using UnityEngine;

namespace Assets.Code.Core
{
    /// <summary>
    /// The game's scenes by name. Map and game run in the one loaded scene, so loading a scene
    /// only records it as the last loaded one, and shows the map's UI only with the map.
    /// </summary>
    public class SceneManager
    {
        public static SceneManager Instance { get; } = new SceneManager();

        /// <summary>
        /// True where the level is played (the default); false while the map is shown.
        /// </summary>
        public static bool IsGameScene { get; set; } = true;

        public string SceneMap => "Map";
        public string SceneGame => "Game";
        public string LastLoadedSceneName { get; private set; } = "Game";
        /// <summary>
        /// The one scene loaded, where the map and the levels run: the map's.
        /// </summary>
        public string LastLoadedGameScene => SceneMap;

        public void LoadScene(string sceneName)
        {
            Debug.Log("Load scene " + sceneName);
            LastLoadedSceneName = sceneName;
            IsGameScene = sceneName != SceneMap;
            // The map scene's UI is there only while the map is loaded.
            foreach (var mapUI in Object.FindObjectsOfType<MapUI>(true))
                mapUI.gameObject.SetActive(!IsGameScene);
        }
    }
}
