using UnityEngine;

/// <summary>
/// Base for daily missions. Progress is the share of the goal reached, where 1 means done.
/// </summary>
public class BaseMission : MonoBehaviour
{
    public static event System.Action<BaseMission> OnMissionCompleted;

    [SerializeField]
    private MissionType missionType;

    private string missionKey;
    private MissionInfo missionInfo;
    public float Progress { get; protected set; }
    public int GoalValue => missionInfo.GoalValue;
    public int CoinsReward => missionInfo.CoinsReward;
    public string MissionText => missionInfo.MissionText;
    public MissionType MissionType => missionType;

    public virtual void SetupMission(string missionString, MissionInfo missionInfo)
    {
        missionKey = missionString;
        this.missionInfo = missionInfo;
    }

    public void ResetProgress()
    {
        // Clears only Progress. The goal, reward and text stay as set.
        Progress = 0;
    }
}
