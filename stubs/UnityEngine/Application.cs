// Stand-in for Unity's Application, Screen, SystemInfo, RuntimePlatform, Input, WWW and
// AndroidJavaObject: fixed plain device values (an Android phone), a settable
// persistentDataPath (created on first use), and OpenURL that logs "OpenURL: <url>" and keeps it.
using System;
using System.IO;
using System.Net;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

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
        public static bool isPlaying => true;
        public static string lastOpenedURL { get; private set; }
        public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL: " + url); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Generic Android Phone";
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

    // Stand-in for Unity's Android Java bridge: there is no Java VM here, so calls are logged and
    // return the type's default.
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_ClassName;
        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }
        public void Call(string methodName, params object[] args) => Debug.Log($"AndroidJavaObject {m_ClassName}.{methodName}");
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
        public void Dispose() { }
    }
}
