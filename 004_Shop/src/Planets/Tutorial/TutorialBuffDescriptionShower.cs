namespace Planets.Tutorial
{
    /// <summary>
    /// The tutorial shown before a challenge, by its name.
    /// </summary>
    public class TutorialBuffDescriptionShower
    {
        public TutorialBuffDescriptionShower(string tutorial)
        {
        }
    }

    public static class CrosspromoProjectConfig
    {
        public const string CrosspromoTutorial = "crosspromo_tutorial";
    }
}
