// Stand-in for Unity's Application, Screen, SystemInfo, RuntimePlatform, Input and WWW:
// fixed plain device values (an Android phone), a settable
// persistentDataPath (created on first use), and OpenURL that logs "OpenURL: <url>", keeps it, and pauses and resumes the app as a device does; Quit as the player quitting.
using System;
using System.IO;
using System.Net;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        static string s_PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(s_PersistentDataPath); return s_PersistentDataPath; }
            set { s_PersistentDataPath = value; }
        }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.football";
        public static bool isEditor => false;
        public static string lastOpenedURL { get; private set; }
        /// <summary>Logs the URL; as on a device, the player leaves the app for the page and comes
        /// back: the live objects get OnApplicationPause(true) now and (false) on the next frame.</summary>
        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("OpenURL: " + url);
            SendPause(true);
            EngineLoop.Updated += Resume;
        }

        static void Resume()
        {
            EngineLoop.Updated -= Resume;
            SendPause(false);
        }

        static void SendPause(bool paused) => Broadcast("OnApplicationPause", paused);

        /// <summary>As the player quitting: OnApplicationQuit to the live objects, then PlayerPrefs saved.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        static void Broadcast(string message, object arg)
        {
            foreach (var go in System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(Object.FindObjectsOfType<MonoBehaviour>(), m => m.gameObject)))
                go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Generic Android Phone";
        public static string deviceUniqueIdentifier => "0123456789abcdef";
        public static string operatingSystem => "Android OS 13 / API-33";
        public static int systemMemorySize => 4096;
        public static int processorCount => 8;
        public static float batteryLevel => 1f;
    }

    public static class Input
    {
        public static void ResetInputAxes() { }
    }

    public class WWW
    {
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    // Stand-in for Unity's Android Java bridge: there is no Java VM here; the game only declares a
    // field of this type and calls nothing on it.
    public class AndroidJavaObject
    {
    }
}
