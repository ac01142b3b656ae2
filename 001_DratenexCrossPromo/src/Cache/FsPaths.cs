namespace Dratenex.CrossPromo.Cache
{
    /// <summary>
    /// File-system folders of the app.
    /// </summary>
    public static class FsPaths
    {
        public static string persistentDataPath => UnityEngine.Application.persistentDataPath;
    }
}
