/// <summary>
/// Shared text and sound keys.
/// </summary>
public static class Keys
{
    public const string NEW_STRING_KEY = "\n";
    public const string COIN_PLUS_CHAR_KEY = "+";
    public const string COIN_CHAR_KEY = " coins";
    public const string COIN_COLLECT_BRIEF_KEY = "coin_collect_brief";
}
