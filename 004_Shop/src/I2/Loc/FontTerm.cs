namespace I2.Loc
{
/// <summary>
/// CJK fonts are used while the current language is Chinese, Japanese or Korean.
/// </summary>
public static class FontTerm
{
	public static bool EnableCJK
	{
		get
		{
			var code = LocalizationManager.CurrentLanguageCode ?? string.Empty;
			return code.StartsWith("zh") || code.StartsWith("ja") || code.StartsWith("ko");
		}
	}
}

/// <summary>
/// Font term names: the default font, and the font that replaces it for CJK languages.
/// </summary>
public static class SpecializationManager
{
	public const string FONT_DEFAULT_NAME = "Fonts/Default";
	public const string FONT_NAME = "Fonts/CJK";
}
}
