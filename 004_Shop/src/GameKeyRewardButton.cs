/*
 * Drives one reward button that shows either a coin reward or a human reward, plays the effects
 * for showing and hiding it, and reports clicks. SetReward has to run before ShowReward, because
 * ShowReward reads rewardInfo.RewardType and the click handler reads rewardInfo.RewardAmount.
 * ShowReward and HideReward use the same DOTween sequence id, so calling either one kills any
 * sequence the other left pending. ShowReward picks the active reward group, and HideReward finds
 * it again through activeInHierarchy. A click raises OnRewarded and then sends analytics keyed by
 * the reward type stored in PlayerPrefs.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameKeyRewardButton : MonoBehaviour
{
	[SerializeField]
	private Button button;

	[SerializeField]
	private Text coinsCountText;

	[SerializeField]
	private Image humanImage;

	[SerializeField]
	private GameObject coinsReward;

	[SerializeField]
	private GameObject humanReward;

	[SerializeField]
	private GameObject defaultButtonAppear;

	[SerializeField]
	private Transform coinTransform;

	[Header("Human Reward")]
	[SerializeField]
	private EffectHandler humanRewardEffectHandler;

	[SerializeField]
	private EffectHandler humanRewardIdleEffectHandler;

	[SerializeField]
	private Transform humanIdleTransform;

	[SerializeField]
	private Transform humanEffectTransform;

	[SerializeField]
	private EffectHandler coinRewardEffectHandler;

	[SerializeField]
	private EffectHandler coinRewardIdleEffectHandler;

	[SerializeField]
	private Transform coinEffectTransform;

	[SerializeField]
	private Transform coinIdleTransform;

	[SerializeField]
	private Transform hideRewardTransform;

	[SerializeField]
	private EffectHandler hideRewardEffectHandler;

	private RewardInfo rewardInfo;

	public Transform CoinTransform => coinTransform;

	/// <summary>
	/// Mirrors the Button's interactable flag. ShowReward sets it to true and HideReward sets it to
	/// false before any effect is scheduled.
	/// </summary>
	public bool IsEnabled
	{
		get
		{
			return button.interactable;
		}
		set
		{
			button.interactable = value;
		}
	}

	public event Action<GameKeyRewardButton> OnRewarded;

	private void Awake()
	{
		button.onClick.AddListener(delegate
		{
			// Listeners run first and analytics second. The stored "rewardType" int is cast to
			// RewardType, and a value outside the four cases sends no impression but still sends
			// the rewarded video event below.
			this.OnRewarded?.Invoke(this);
			switch ((RewardType)PlayerPrefs.GetInt("rewardType"))
			{
			case RewardType.FirstLevelCompleteReward:
				this.Analytics().SendImpression(ImpressionType.RewardedVideo, ImpressionPlace.FirstLevelPassed);
				break;
			case RewardType.SecondLevelCompleteReward:
				this.Analytics().SendImpression(ImpressionType.RewardedVideo, ImpressionPlace.SecondLevelPassed);
				break;
			case RewardType.ThirdLevelCompleteReward:
				this.Analytics().SendImpression(ImpressionType.RewardedVideo, ImpressionPlace.ThirdLevelPassed);
				break;
			case RewardType.WatchVideoCoinReward:
				this.Analytics().SendImpression(ImpressionType.RewardedVideo, ImpressionPlace.LevelComplete);
				break;
			}
			// The amount comes from the most recent SetReward call.
			this.Analytics().SendRewardedVideoEvent((RewardType)PlayerPrefs.GetInt("rewardType"), RewardPlace.KeyRewardButton, 0, rewardInfo.RewardAmount);
		});
	}

	public void SetReward(RewardInfo info)
	{
		rewardInfo = info;
		coinsCountText.text = info.RewardAmount.ToString();
	}

	public void ShowReward(bool showEffect)
	{
		// Killing by id first stops a pending hide sequence from later reactivating
		// defaultButtonAppear or switching a reward group off after this show.
		DOTween.Kill("rewardAppearbutton");
		Sequence sequence = DOTween.Sequence().SetId("rewardAppearbutton");
		// Coins are shown when the info is a coin reward or when CoinFlyInfo forces coins. Every
		// other reward type shows the human group.
		if (rewardInfo.RewardType == RewardType.CoinReward || CoinFlyInfo.Instance.NeedForceCoinReward)
		{
			IsEnabled = true;
			coinsReward.SetActive(value: true);
			humanReward.SetActive(value: false);
		}
		else
		{
			IsEnabled = true;
			coinsReward.SetActive(value: false);
			humanReward.SetActive(value: true);
		}
		if (showEffect)
		{
			// This callback sits at 0.25 s and the effect callback below sits at 0 s, so the
			// effect starts first, then the sound plays and the default appearance is hidden.
			sequence.InsertCallback(0.25f, delegate
			{
				this.Sounds().PlaySound(SoundType.FX_REWARD);
				defaultButtonAppear.SetActive(value: false);
			});
			float atPosition = 0f;
			// This runs right after the SetActive calls above, so it reflects the group just
			// chosen, as long as this object's parents are active.
			if (humanReward.activeInHierarchy)
			{
				sequence.InsertCallback(atPosition, delegate
				{
					humanRewardEffectHandler.PlayEffect(humanIdleTransform, false);
					// The one-shot effect plays at the idle transform. After 0.5 + 0.1 = 0.6 s the
					// looping effect starts at the effect transform and keeps running until
					// HideReward calls Hide on it.
					DOVirtual.DelayedCall(0.5f, delegate
					{
						DOVirtual.DelayedCall(0.1f, delegate
						{
							humanRewardIdleEffectHandler.PlayEffectLooped(humanEffectTransform);
						});
					});
				});
			}
			else
			{
				sequence.InsertCallback(atPosition, delegate
				{
					coinRewardEffectHandler.PlayEffect(coinIdleTransform, false);
					DOVirtual.DelayedCall(0.5f, delegate
					{
						DOVirtual.DelayedCall(0.1f, delegate
						{
							coinRewardIdleEffectHandler.PlayEffectLooped(coinEffectTransform);
						});
					});
				});
			}
		}
	}

	/// <summary>
	/// With the effect, at 0 s the sound plays, the idle loop is hidden, the hide effect plays and
	/// the human image shrinks over 0.5 s. At 0.5 s the active group is switched off. At 0.75 s the
	/// default appearance returns and the image scale is reset. Without the effect, the button is
	/// only disabled and pending sequences are killed, and the groups stay as they are.
	/// </summary>
	public void HideReward(bool withEffect)
	{
		IsEnabled = false;
		DOTween.Kill("rewardAppearbutton");
		Sequence sequence = DOTween.Sequence().SetId("rewardAppearbutton");
		if (withEffect)
		{
			sequence.InsertCallback(0f, delegate
			{
				this.Sounds().PlaySound(SoundType.FX_GEM);
				if (humanReward.activeInHierarchy)
				{
					humanRewardIdleEffectHandler.Hide();
				}
				else
				{
					coinRewardIdleEffectHandler.Hide();
				}
				hideRewardEffectHandler.PlayEffect(hideRewardTransform, false);
				// SetUpdate(true) lets the shrink run while Time.timeScale is zero.
				humanImage.transform.DOScale(0f, 0.5f).SetUpdate(isIndependentUpdate: true);
			});
			float atPosition = 0.5f;
			if (humanReward.activeInHierarchy)
			{
				sequence.InsertCallback(atPosition, delegate
				{
					humanReward.SetActive(value: false);
				});
			}
			else
			{
				sequence.InsertCallback(atPosition, delegate
				{
					coinsReward.SetActive(value: false);
				});
			}
			sequence.InsertCallback(0.75f, delegate
			{
				defaultButtonAppear.SetActive(value: true);
				// Switching humanReward off again covers both paths, and resetting the scale
				// undoes the shrink before the next ShowReward.
				humanReward.SetActive(value: false);
				humanImage.transform.localScale = Vector3.one;
			});
		}
	}
}
