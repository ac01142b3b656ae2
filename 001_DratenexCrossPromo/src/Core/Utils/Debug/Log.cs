namespace Core.Utils.Debug
{
    /// <summary>
    /// The framework's logger; writes to the engine console.
    /// </summary>
    public static class Log
    {
        public static void Debug(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void Error(string message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
