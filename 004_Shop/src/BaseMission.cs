/*
 * Tracks one mission's progress as a fraction from 0 to 1, saved in PlayerPrefs under a key, with
 * goal, reward and text read from a MissionInfo. Init sets the key and info, then loads the saved
 * fraction without raising any event. Subclasses change progress through the protected Progress
 * setter, which saves it, notifies OnChangedAction and raises the static OnMissionCompleted,
 * shared by every mission, on the change that first reaches 1.
 */
using UnityEngine;

public class BaseMission : MonoBehaviour
{
    public static event System.Action<BaseMission> OnMissionCompleted;

    [SerializeField]
    private MissionType missionType;

    /// <summary>
    /// PlayerPrefs key for the progress; while it is null or empty, changes are not saved.
    /// </summary>
    private string missionKey;
    private MissionInfo missionInfo;
    private float progress;

    /// <summary>
    /// Kept between 0 and 1 and saved under the mission's progress key; each change is reported to
    /// OnChangedAction, and reaching 1 raises OnMissionCompleted once.
    /// </summary>
    public float Progress
    {
        get { return progress; }
        protected set
        {
            bool wasCompleted = IsCompleted;
            progress = Mathf.Clamp01(value);
            if (!string.IsNullOrEmpty(missionKey))
            {
                PlayerPrefs.SetFloat(missionKey, progress);
            }

            OnChangedAction?.Invoke(this);
            if (!wasCompleted && IsCompleted)
            {
                OnMissionCompleted?.Invoke(this);
            }
        }
    }
    public int GoalValue => missionInfo.GoalValue;
    public int CoinsReward => missionInfo.CoinsReward;
    public string MissionText => missionInfo.MissionText;
    public MissionType MissionType => missionType;

    public MissionType Type => missionType;
    public System.Action<BaseMission> OnChangedAction;
    public string Text => MissionText;
    public int BoosterCount => CoinsReward;
    public bool IsCompleted => progress >= 1f;
    /// <summary>
    /// Mathf.RoundToInt sends halves to the even integer, so a progress of 0.5 with a goal of 5
    /// gives 2.5, shown as 2.
    /// </summary>
    public int CurrentValue => Mathf.RoundToInt(progress * GoalValue);
    public int NeedValue => GoalValue;

    public bool IsComplete()
    {
        return IsCompleted;
    }

    public virtual void SetupMission(string missionString, MissionInfo missionInfo)
    {
        missionKey = missionString;
        this.missionInfo = missionInfo;
    }

    /// <summary>
    /// Sets the mission up and restores the progress saved under its key (0 when none).
    /// </summary>
    public void Init(string progressKey, MissionInfo missionInfo, int minIndex, int maxIndex)
    {
        SetupMission(progressKey, missionInfo);
        // Writing the field skips the setter, so loading fires neither event; the write back
        // stores 0 under a key that had no value.
        progress = PlayerPrefs.GetFloat(progressKey, 0f);
        PlayerPrefs.SetFloat(progressKey, progress);
    }

    public void ResetProgress()
    {
        Progress = 0;
    }
}
