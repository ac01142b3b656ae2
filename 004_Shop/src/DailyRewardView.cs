using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prize of a daily cell: its text, a pulse while it is today's, and a pop when it is
/// collected.
/// </summary>
public class DailyRewardView : MonoBehaviour
{
    [SerializeField] private Text rewardText;
    [SerializeField] private float pulseScale = 1.1f;
    [SerializeField] private float pulseTime = 0.6f;
    [SerializeField] private float highlightTime = 0.3f;

    public void Set(Reward reward)
    {
        if (rewardText != null && reward != null)
        {
            rewardText.text = reward.Type == RewardType.Coins ? ((int)reward.CoinCount).ToString() : reward.Name;
        }
    }

    /// <summary>
    /// Pulses the prize until it is collected.
    /// </summary>
    public void Animate()
    {
        transform.DOKill();
        transform.DOScale(pulseScale, pulseTime).SetLoops(-1, LoopType.Yoyo);
    }

    public void Highlight()
    {
        Highlight(pulseScale);
    }

    /// <summary>
    /// Stops the pulse and pops the prize up to the scale and back.
    /// </summary>
    public void Highlight(float scale)
    {
        transform.DOKill();
        transform.localScale = Vector3.one;
        transform.DOScale(scale, highlightTime).SetLoops(2, LoopType.Yoyo);
    }
}
