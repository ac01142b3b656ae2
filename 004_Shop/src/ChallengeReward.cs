using System;
using System.Collections.Generic;
using System.Linq;
using Shop;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The challenge prize widget: shows the prize (a skin or coins), counts the challenges won and
/// raises OnClick when tapped. Open shows it as unlocked.
/// </summary>
public class ChallengeReward : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private GameObject lockedObject;
    [SerializeField] private Text rewardText;
    [SerializeField] private List<ChallengeRewardInfo> rewardInfos = new List<ChallengeRewardInfo>();

    private Reward reward;

    public event Action OnClick;

    /// <summary>
    /// Challenges the player has won.
    /// </summary>
    public int UnlockedChallengeCount => Profile.Inst.WinsOvertimeChallenges.OverallWins;

    public void Set(Reward newReward)
    {
        reward = newReward;
        if (rewardText != null && reward != null)
        {
            rewardText.text = reward.Type == RewardType.Coins ? ((int)reward.CoinCount).ToString() : reward.Name;
        }
    }

    /// <summary>
    /// The shop item of a skin prize; null for coins or when nothing is set.
    /// </summary>
    public IShopItem GetSkin()
    {
        if (reward == null || !(reward.Type is RewardType.Human or RewardType.Ball))
        {
            return null;
        }
        return ServiceLocator.Get<IShop>().GetSkin(reward.Name);
    }

    /// <summary>
    /// The prize tier of a challenge score: the highest tier whose minScore it reaches.
    /// </summary>
    public ChallengeRewardInfo GetReward(int score)
    {
        return rewardInfos.Where(info => info.minScore <= score).OrderBy(info => info.minScore).LastOrDefault()
               ?? new ChallengeRewardInfo();
    }

    public void Open()
    {
        if (lockedObject != null)
        {
            lockedObject.SetActive(false);
        }
    }

    public void Setup()
    {
        if (button != null)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => OnClick?.Invoke());
        }
    }
}
