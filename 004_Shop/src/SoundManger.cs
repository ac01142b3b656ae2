using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton for sound settings and playback; Instance stays null until Awake runs, and the last
/// Awake to run wins.
/// </summary>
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

    private bool isSoundOn = true;
    public bool IsSoundOn {
        get {
            // Every read reloads from PlayerPrefs and overwrites the cached field; a missing key
            // reads as 1, so sound starts on.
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
        // Playback starts on audioSource1.
        audioSourceTemp = audioSource1;
    }

    public void Play(GameSoundType gameSoundType) {
        if (IsSoundOn) {
        }
    }

    public void PlayButton() {
    }

    public void Stop(bool isSecondChenal) {
    }


    private void OnDestroy() {
    }
}
