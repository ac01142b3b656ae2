/*
 * Value type holding a mission's text, goal value and coin reward. Assigning it copies all three
 * fields.
 */
using UnityEngine;

public struct MissionInfo
{
    public string missionText;
    public int n;
    public int coinReward;

    /// <summary>
    /// goalValue is stored in n and coinsReward in coinReward.
    /// </summary>
    public MissionInfo(int goalValue, int coinsReward, string missionText)
    {
        n = goalValue;
        coinReward = coinsReward;
        this.missionText = missionText;
    }

    /// <summary>
    /// The properties only wrap the public fields. Setting one on a copy leaves the original
    /// unchanged.
    /// </summary>
    public int GoalValue { get => n; set => n = value; }
    public int CoinsReward { get => coinReward; set => coinReward = value; }
    public string MissionText { get => missionText; set => missionText = value; }
}
