/// <summary>
/// Localisation terms of the kick tutorial.
/// </summary>
public static class Language
{
    public const string TutorialFirstShotMessage = "Tutorial/FirstShot";
    public const string TutorialHowSwipeWorksMessage = "Tutorial/HowSwipeWorks";
}
