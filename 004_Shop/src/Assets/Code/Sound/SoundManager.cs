namespace Assets.Code.Sound
{
    /// <summary>
    /// Pauses the game's sounds while something else (a store review) has the foreground.
    /// </summary>
    public class SoundManager
    {
        public static SoundManager instance { get; } = new SoundManager();

        public void PauseSounds()
        {
            SoundManger.Instance?.Stop(false);
        }

        public void UnPauseSounds()
        {
        }
    }
}
