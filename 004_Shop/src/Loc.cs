/// <summary>
/// Localised text of a term.
/// </summary>
public static class Loc
{
    public static string Get(string term)
    {
        return I2.Loc.LocalizationManager.GetTranslation(term);
    }
}
