/*
 * Plays game sounds looked up by type in a list filled in the inspector, on one of two audio
 * channels plus a separate button channel. Awake publishes the component through a static
 * instance, and OnDestroy clears it only while it still points at this component. The on/off
 * choice lives in PlayerPrefs, so each Play or PlayButton call reads it again before playing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManger : MonoBehaviour {
    private static SoundManger instance;
    public static SoundManger Instance {
        get {
            return instance;
        }
    }

    [SerializeField]
    private SoundInfo[] soundList;

    private AudioSource audioSourceTemp;
    [SerializeField]
    private AudioSource audioSource2;
    [SerializeField]
    private AudioSource audioSource1;
    [SerializeField]
    private AudioSource audioSourceButton;

    private SoundInfo soundInfoNow;

    /// <summary>
    /// Only a cache: the IsSoundOn getter overwrites it from PlayerPrefs on every read, and a
    /// missing key counts as on.
    /// </summary>
    private bool isSoundOn = true;
    public bool IsSoundOn {
        get {
            return isSoundOn = PlayerPrefs.GetInt("isSoundOn", 1) == 1;
        }
        set {
            isSoundOn = value;
            PlayerPrefs.SetInt("isSoundOn", value ? 1 : 0);
        }
    }

    private void Awake() {
        instance = this;
    }

    private void Start() {
        audioSourceTemp = audioSource1;
    }

    /// <summary>
    /// Plays the sound listed for that type on its channel, with its delay and loop, and its volume
    /// and pitch moved at random by up to their amplitudes when asked.
    /// </summary>
    public void Play(GameSoundType gameSoundType) {
        if (IsSoundOn) {
            // Array.Find returns the first entry with a matching type, so when types repeat the
            // later entries never play. With no match it returns null and nothing is played.
            soundInfoNow = System.Array.Find(soundList, x => x.soundType == gameSoundType);
            if (soundInfoNow == null) {
                return;
            }

            // Setting the clip and playing again restarts the chosen channel, so two sounds sent
            // to the same channel cut each other off.
            audioSourceTemp = soundInfoNow.isSecondChenal ? audioSource2 : audioSource1;
            audioSourceTemp.clip = soundInfoNow.audioClip;
            audioSourceTemp.loop = soundInfoNow.isLoop;
            // Random.Range on floats includes both ends. For example, volume 0.8 with amplitude
            // 0.1 gives a value from 0.7 to 0.9.
            audioSourceTemp.volume = soundInfoNow.volume + (soundInfoNow.isRandomVolume ? Random.Range(-soundInfoNow.volumeRandomAmplitude, soundInfoNow.volumeRandomAmplitude) : 0f);
            audioSourceTemp.pitch = soundInfoNow.pitch + (soundInfoNow.isRandomPitch ? Random.Range(-soundInfoNow.pitchRandomAmplitude, soundInfoNow.pitchRandomAmplitude) : 0f);
            audioSourceTemp.PlayDelayed(soundInfoNow.delay);
        }
    }

    public void PlayButton() {
        if (IsSoundOn) {
            var buttonSound = System.Array.Find(soundList, x => x.soundType == GameSoundType.ButtonPress);
            if (buttonSound != null) {
                audioSourceButton.clip = buttonSound.audioClip;
            }
            // With no ButtonPress entry the button channel still plays, using whatever clip it
            // already holds.
            audioSourceButton.Play();
        }
    }

    public void Stop(bool isSecondChenal) {
        (isSecondChenal ? audioSource2 : audioSource1).Stop();
    }


    private void OnDestroy() {
        if (instance == this) {
            instance = null;
        }
    }
}
