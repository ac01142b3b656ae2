using UnityEngine;

/// <summary>
/// A struct is copied on assignment, so changing a copy leaves the original unchanged.
/// </summary>
public struct MissionInfo
{
    public string missionText;
    public int n;
    public int coinReward;
}
