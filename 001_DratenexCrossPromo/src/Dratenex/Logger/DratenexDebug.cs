namespace Dratenex.Logger
{
    /// <summary>
    /// Debug-only log: written in development builds, silent in release builds.
    /// </summary>
    public static class DratenexDebug
    {
        public static void Log(string message)
        {
            if (UnityEngine.Debug.isDebugBuild)
            {
                UnityEngine.Debug.Log(message);
            }
        }
    }
}
