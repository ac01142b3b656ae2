using System;
using UnityEngine;

/// <summary>
/// Plays a sound named by a key (a GameSoundType name) through SoundManger.
/// </summary>
public class AudioControll
{
    public void PlaySound(string key, Transform source, bool isLoop, bool isOneShot)
    {
        if (SoundManger.Instance != null && Enum.TryParse(key, out GameSoundType soundType))
        {
            SoundManger.Instance.Play(soundType);
        }
    }
}
