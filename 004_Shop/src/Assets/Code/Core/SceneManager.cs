using UnityEngine;

namespace Assets.Code.Core
{
    /// <summary>
    /// The game's scenes by name. Map and game run in the one loaded scene, so loading a scene
    /// records it as the last loaded one (and a game scene as the last game scene) and shows the
    /// map's UI only with the map.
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
        public string LastLoadedGameScene { get; private set; } = "Game";

        public void LoadScene(string sceneName)
        {
            Debug.Log("Load scene " + sceneName);
            LastLoadedSceneName = sceneName;
            if (sceneName != SceneMap)
                LastLoadedGameScene = sceneName;
            IsGameScene = sceneName != SceneMap;
            // The map scene's UI is there only while the map is loaded.
            foreach (var mapUI in Object.FindObjectsOfType<MapUI>(true))
                mapUI.gameObject.SetActive(!IsGameScene);
        }
    }
}
