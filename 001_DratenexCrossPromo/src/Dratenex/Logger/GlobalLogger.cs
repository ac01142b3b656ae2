namespace Dratenex.Logger
{
    /// <summary>
    /// The library's logger for messages that are kept in every build.
    /// </summary>
    public class GlobalLogger
    {
        public static GlobalLogger Instance { get; } = new GlobalLogger();

        public void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
