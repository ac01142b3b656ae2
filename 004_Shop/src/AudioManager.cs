/// <summary>
/// Background music switch of the menus (SoundManger plays the sounds): off stops the looping
/// channel while an ad plays.
/// </summary>
public class AudioManager
{
    public static AudioManager Instance { get; } = new AudioManager();

    public void PlayMainScreenMusic()
    {
    }

    /// <summary>
    /// Stops the looping channel (SoundManger's second channel).
    /// </summary>
    public void DisableBackgroundMusic()
    {
        SoundManger.Instance?.Stop(true);
    }

    public void EnableBackgroundMusic()
    {
    }
}
