/*
 * Shows the challenge reward panel on top of the shared end screen. Start reads the challenge
 * score from the info that Show stored, multiplies it by the tier's per-point reward to get
 * screenReward, and calls FillPrizeInfo. FillPrizeInfo shows the prize groups and, when the shop
 * settings enable it, a skin offer window. When the player moves on, a challenge still in progress
 * is saved with score 0 before the base screen raises its next-level event.
 */
using Prinomex;
using DG.Tweening;
using I2.Loc;
using Services;
using Ui.Screens;
using Ui.Screens.Shop;
using Services.Economic;
using Services.Economic.Parameters;
using Services.Tips;
using Shop;
using Shop.CoolShop;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeEndScreen : EndScreen
{
	[SerializeField] private Button claimX5Button;
	[SerializeField] private Button claimButton;

	[SerializeField] private Text challengeText;
	[SerializeField] private GameObject persObjects;
	[SerializeField] private ChallengeReward challengeReward;

	[SerializeField] private GameObject coinObjects;
	[SerializeField] private Text coinAmount;
	[SerializeField] private int coinMultiplier;

	[SerializeField] private AnimationInfo hideAdsButtonAnimationInfo;

	[SerializeField] private SkinWindowDrawer skinWindowDrawerPrefab;
	[SerializeField] private CoolShopSettings coolShopSettings;

	private SkinWindowDrawer skinWindowDrawer;

	/// <summary>
	/// base.Start hooks up the next-level button first. Show must already have set endScreenInfo,
	/// because its challengeScore is read here.
	/// </summary>
	public override void Start()
	{
		base.Start();

		ChallengeRewardInfo challengeRewardInfo = challengeReward.GetReward(base.endScreenInfo.challengeScore);
		// For example, a score of 3 with a tier reward of 10 gives 30, which both coin labels
		// below then show.
		screenReward = base.endScreenInfo.challengeScore * challengeRewardInfo.reward;
		FillPrizeInfo(challengeRewardInfo);

		coinsRewardText.text = screenReward.ToString();
		coinAmount.text = screenReward.ToString();

		claimButton.GetComponentInChildren<Text>().text = LocalizationManager.GetTranslation("ENDSCREEN_CLAIM");
		claimX5Button.GetComponentInChildren<Text>().text = LocalizationManager.GetTranslation("ENDSCREEN_CLAIM");
	}

	private void FillPrizeInfo(ChallengeRewardInfo challengeRewardInfo)
	{
		// A prize group is turned on only when its amount is nonzero. OnDestroy turns both groups
		// off again.
		if (challengeRewardInfo.persScore != 0)
		{
			persObjects.SetActive(true);
			persObjects.GetComponentInChildren<Text>().text = "+" + challengeRewardInfo.persScore;
			persObjects.GetComponentInChildren<Image>().sprite = uiAtlasRef.GetSprite(challengeRewardInfo.persScoreSprite);
		}

		if (challengeRewardInfo.coins != 0)
		{
			coinObjects.SetActive(true);
			coinObjects.GetComponentInChildren<Text>().text = "+" + challengeRewardInfo.coins;
		}

		if (coolShopSettings.isChallengeSkinEnabled)
		{
			// Finds the shop good named by challengeSkinName, then offers every shop item whose
			// price equals that good's Price.
			CoolShopGoods.CoolShopGood neededShopGood = coolShopSettings.CoolShopGoods.Goods.Find((CoolShopGoods.CoolShopGood value) => value.Name == coolShopSettings.challengeSkinName);
			List<IShopItem> matchedItemList = coolShop.Goods.FindAll((IShopItem value) => value.GetPrice() == neededShopGood.Price);

			if (matchedItemList.Count > 0)
			{
				// The window goes in the same container as the x5 button and is moved to sibling
				// index 1, so it sits second in that container's order.
				skinWindowDrawer = Instantiate(skinWindowDrawerPrefab, claimX5Button.transform.parent);
				skinWindowDrawer.InitializeWindow(matchedItemList, new List<string> { coolShopSettings.challengeSkinName }, "Cap_Challenge");
				skinWindowDrawer.transform.SetSiblingIndex(1);
           }
		}
	}

	protected override void OnDestroy()
	{
		hideAdsButtonAnimationInfo.buttonRectTransform.DOKill();

		
		persObjects.SetActive(false);
		coinObjects.SetActive(false);

		base.OnDestroy();
	}

	protected override void NextLevel()
	{

			//save use all live
			if (challengeService.challengeList[debugService.debugData.gameIndex].day == ChallengeState.IN_PROGRESS)
			{
				challengeService.SaveChallengeProgress(score: 0);
			}

			base.NextLevel();
		}
}
