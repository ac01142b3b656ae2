/*
 * Configures missions: each entry maps a mission type to its text and to ranges for goal and coin
 * reward. A difficulty value from 0 to 1 comes from a curve read at the number of missions
 * completed toward the gift, capped and scaled. Goal and reward are both taken at that value and
 * packed into a MissionInfo.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
internal struct MissionSettings
{
    [SerializeField]
    private MissionType missionType;

    [SerializeField]
    private string missionText;
    
    [SerializeField]
    private int range;
    [SerializeField]
    private int minValue;
    [SerializeField]
    private int maxValue;

    [SerializeField]
    private int coinsRange;
    [SerializeField]
    private int minCoinReward;
    [SerializeField]
    private int maxCoinReward;

    public MissionType MissionType => missionType;
    public string MissionText => missionText;

    
    public int GetValue(float valueFrom0To1)
    {
        // Maps 0..1 onto minValue to minValue + range: range 20, minValue 10 and 0.5 give 20.
        return Mathf.RoundToInt(valueFrom0To1 * range + minValue);
    }

    public int GetCoinReward(float valueFrom0To1)
    {
        // Same mapping for coins, over coinsRange from minCoinReward.
        return Mathf.RoundToInt(valueFrom0To1 * coinsRange + minCoinReward);
    }
}

[CreateAssetMenu(fileName = "MissionsSettings", menuName = "Create MissionSettings", order = 0)]
public class MissionsSettings : ScriptableObject
{
    [SerializeField]
    private int maxCompletedMissionsForCurve;
    [SerializeField]
    private AnimationCurve missionComplexityCurve;
    [SerializeField]
    private List<MissionSettings> missionsInfos;
    [SerializeField]
    private MissionType[] sequence;
    [SerializeField]
    private List<ProgressScope> progressScops;

    /// <summary>
    /// The mission types created, in order, when no saved missions exist.
    /// </summary>
    public MissionType[] Sequence => sequence;
    public List<ProgressScope> ProgressScops => progressScops;

    public MissionInfo GetValueForMission(MissionType missionType)
    {
        int currentCompletedMissions = Common.MissionManager.Instance.CompletedMissionsForGift;
        // Past the cap the curve stays at its last point: with a cap of 10, 4 completed missions
        // read the curve at 0.4 and 15 read it at 1.
        currentCompletedMissions = Mathf.Min(currentCompletedMissions, maxCompletedMissionsForCurve);
        
        float valueFrom0To1 = missionComplexityCurve.Evaluate(currentCompletedMissions * (1f / maxCompletedMissionsForCurve));
        Debug.Log($"valueFrom0To1 {valueFrom0To1}");
        
        // List.Find returns the default struct when no entry matches, giving goal 0, reward 0 and
        // null text.
        var currentMissionSettings = missionsInfos.Find(value => value.MissionType == missionType);

        int currentValue = currentMissionSettings.GetValue(valueFrom0To1);
        int currentCoinReward = currentMissionSettings.GetCoinReward(valueFrom0To1);
        
        return new MissionInfo(currentValue, currentCoinReward, currentMissionSettings.MissionText);
    }

    public string GetMissionText(MissionType missionType)
    {
        var currentMissionSettings = missionsInfos.Find(value => value.MissionType == missionType);
        return currentMissionSettings.MissionText;
    }
}

/// <summary>
/// How many entries of ProgressScops, from the first of its type, a mission type spans.
/// </summary>
[System.Serializable]
public class ProgressScope
{
    public MissionType Type;
    public int MaxCount;
}
