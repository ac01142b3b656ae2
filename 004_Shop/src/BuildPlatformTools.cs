using System.Collections.Generic;

/// <summary>
/// Resources sub-folders holding each platform's stage prefabs.
/// </summary>
public static class BuildPlatformTools
{
    public const string PREFAB_PATH = "{0}/";

    public static IEnumerable<string> GetAllPlatforms()
    {
        return new[] { "Android", "iOS" };
    }
}

public static class FoldersNaming
{
    public const string BASE_PREFABS = "Assets/Resources/";
}
