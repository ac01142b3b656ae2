/// <summary>
/// The rewards a pack cell shows: ids and counts, pairwise.
/// </summary>
public class PackElementInfo
{
    public PackElementInfo(string[] rewardIds, int[] rewardCounts)
    {
        RewardIds = rewardIds;
        RewardCounts = rewardCounts;
    }

    public string[] RewardIds { get; }
    public int[] RewardCounts { get; }
}
