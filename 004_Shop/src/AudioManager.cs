/// <summary>
/// Background music switch of the menus (SoundManger plays the sounds): on for the main
/// screens, off while an ad plays.
/// </summary>
public class AudioManager
{
    public static AudioManager Instance { get; } = new AudioManager();

    public bool IsMainScreenMusic { get; private set; }
    public bool IsBackgroundMusicEnabled { get; private set; } = true;

    public void PlayMainScreenMusic()
    {
        IsMainScreenMusic = true;
    }

    /// <summary>
    /// Stops the looping channel (SoundManger's second channel).
    /// </summary>
    public void DisableBackgroundMusic()
    {
        IsBackgroundMusicEnabled = false;
        SoundManger.Instance?.Stop(true);
    }

    public void EnableBackgroundMusic()
    {
        IsBackgroundMusicEnabled = true;
    }
}
