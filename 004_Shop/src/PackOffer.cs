/// <summary>
/// An offer that gives several rewards: ids and counts, pairwise.
/// </summary>
public class PackOffer : Offer
{
    public string[] RewardIds { get; set; }
    public int[] RewardCounts { get; set; }
}
