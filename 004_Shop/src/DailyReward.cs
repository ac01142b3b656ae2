/*
 * Editor-created asset holding the daily reward list plus a start and an additional coin count.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class DailyReward : ScriptableObject
{
    public List<DailyRewardInfo> dailyRewardInfos;
    public int startCoinCount;
    public int additionalCoinCount;

    public List<DailyRewardInfo> RewardInfos => dailyRewardInfos;

}
