/*
 * Serializable playback settings of one sound: clip, second-channel flag, delay, loop, volume,
 * pitch, and the random amplitudes for volume and pitch.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundInfo
{
    public GameSoundType soundType;
    public AudioClip audioClip;
    public bool isSecondChenal;
    public float delay;
    public bool isLoop;
    /// <summary>
    /// Range only clamps inspector input, not values assigned from code.
    /// </summary>
    [Range(0f,1f)]
    public float volume;
    public bool isRandomVolume;
    public float volumeRandomAmplitude;
    /// <summary>
    /// Pitch is limited to 0.3–1.7 in the inspector only.
    /// </summary>
    [Range(0.3f,1.7f)]
    public float pitch;
    public bool isRandomPitch;
    public float pitchRandomAmplitude;
}
