/*
 * Shows an offer popup that chooses one of three modes in Start and stores it in screenReward: 2
 * for the human reward item, 0 for a time offer that is new or can be seen, and 1 for a time offer
 * that is still waiting. Each of the three buttons clears fadeAmount and isFirstPress, hides the
 * popup and then runs that mode's follow-up, which is SimpleOffer, WaitOffer or an OfferScreen
 * analytics visit. The purchase button also buys the item through IShop, and on success it credits
 * coinAmount coins and logs the transaction and the offer history. Prices come from IAPManager,
 * either in Start or once purchasing initializes. In mode 2, showing the price also starts a
 * countdown to midnight.
 */
using System;
using System.Collections;
using DG.Tweening;
using Shop;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OfferPopup : BasePopup
{
	[SerializeField]
	private Button nextButton;

	[SerializeField]
	private Text nextText;

	[SerializeField]
	private UnityEngine.UI.Button rewardButton;

	[SerializeField]
	private Button offerButton;

	[SerializeField]
	private GameObject priceGroup;

	[SerializeField]
	private GameObject waitGroup;

	[SerializeField]
	private Text oldPrice;

	[SerializeField]
	private Text newPrice;

	[SerializeField]
	private Transform animCircle;

	[SerializeField]
	private Text timeToEndText;

	[SerializeField]
	private Text coinAmountText;

	[SerializeField]
	private int coinAmount;

	[SerializeField]
	private int rotationSpeed;

	[SerializeField]
	private float delayToNext;

	[SerializeField]
	private float delayToFade;

	private float fadeAmount;

	private bool isFirstPress;

	private RewardInfo rewardInfo;

	private IShop shop;

	private IShopItem item;

	private int screenReward;

	private bool isRewardAvailable;

	private DateTime startOfferTime;

	private TimeSpan currentOfferTime;

	private bool isAdsOfferStart;

	private DateTime t24;

	private void Awake()
	{
		OfferPopup offerPopup = this;
		nextButton.onClick.AddListener(delegate
		{
			offerPopup.fadeAmount = 0f;
			offerPopup.isFirstPress = false;
			base.AnimHidePopup(BasePopup.HideType.DEFAULT);
			switch (offerPopup.screenReward)
			{
			case 0:
				offerPopup.SimpleOffer(isShow: false);
				break;
			case 1:
				offerPopup.WaitOffer(isShow: false);
				break;
			case 2:
				offerPopup.Analytics().ShowScreen(new ScreenVisit(ScreenType.OfferScreen, offerPopup.item.GetItemData().Name, 0));
				break;
			}
		});
		rewardButton.onClick.AddListener(delegate
		{
			offerPopup.fadeAmount = 0f;
			offerPopup.isFirstPress = false;
			offerPopup.AnimHidePopup(BasePopup.HideType.DEFAULT);
			offerPopup.Reward();
			switch (offerPopup.screenReward)
			{
			case 0:
				offerPopup.SimpleOffer(isShow: false);
				break;
			case 1:
				offerPopup.WaitOffer(isShow: false);
				break;
			case 2:
				offerPopup.Analytics().ShowScreen(new ScreenVisit(ScreenType.OfferScreen, offerPopup.item.GetItemData().Name, 0));
				break;
			}
		});
		// A price that was not ready in Start gets filled in once IAP initializes. ShowPrice
		// guards the timer with isAdsOfferStart, so a second call does not start it again.
		IAPManager.OnPurchasingInitialize += IapManagerOnPurchasingInitialize;
		offerButton.onClick.AddListener(delegate
		{
			// Removing the hide callback keeps OnHideFinish from also running SimpleOffer when
			// this hide completes.
			offerPopup.GetComponent<PopupHandler>().RemoveOnHideCallback(OnHideFinish);
			offerPopup.fadeAmount = 0f;
			offerPopup.isFirstPress = false;
			offerPopup.AnimHidePopup(BasePopup.HideType.DEFAULT);
			// The follow-up switch after this call runs whatever the purchase result turns out to
			// be.
			offerPopup.shop.BuyItem(offerPopup.item.GetItemData().ShopID, delegate(bool result)
			{
				if (result)
				{
					offerPopup.Sounds().PlaySound(SoundType.FX_BONUS2);
					offerPopup.Sounds().PlaySound(SoundType.FX_COINS);
					GameData.Instance.PlayerProfile.CurrentStat.AddShopTransaction(new ShopTransaction(failed: false, shoped: false, "Offer" + offerPopup.item.GetItemData().ShopID, "COINS", offerPopup.coinAmount, "LevelScreen"));
					offerPopup.Wallet().Add(offerPopup.coinAmount);
					switch (offerPopup.screenReward)
					{
					case 0:
						// Gives the time left until the next offer in whole minutes and in hours.
						// For example, 90 minutes left is logged as 90 and 1.5.
						TimeSpan timeSpan = GameData.Instance.NextOfferInfo.NextOfferTime - DateTime.Now;
						GameData.Instance.PlayerProfile.CurrentStat.AddOfferHistory(new Offer(offerPopup.item.GetItemData().ShopID.ToString(), OfferState.QuickBuy, (int)timeSpan.TotalMinutes, timeSpan.TotalHours));
						offerPopup.SimpleOffer(isShow: false);
						break;
					case 1:
						TimeSpan timeSpan2 = GameData.Instance.NextOfferInfo.NextOfferTime - DateTime.Now;
						GameData.Instance.PlayerProfile.CurrentStat.AddOfferHistory(new Offer(offerPopup.item.GetItemData().ShopID.ToString(), OfferState.QuickBuyFromWait, (int)timeSpan2.TotalMinutes, timeSpan2.TotalHours));
						offerPopup.WaitOffer(isShow: false);
						break;
					case 2:
						GameData.Instance.PlayerProfile.CurrentStat.AddOfferHistory(new Offer(offerPopup.item.GetItemData().ShopID.ToString(), offerPopup.item.GetItemData().Name, OfferState.QuickBuyFromHuman, GameData.Instance.HumanGame.EnabledUntill.TotalMinutes, GameData.Instance.HumanGame.EnabledUntill.TotalHours));
						offerPopup.Analytics().ShowScreen(new ScreenVisit(ScreenType.OfferScreen, offerPopup.item.GetItemData().Name, 0));
						break;
					}
				}
				else
				{
					offerPopup.Sounds().PlaySound(SoundType.FX_POPUP);
				}
			});
			switch (offerPopup.screenReward)
			{
			case 0:
				offerPopup.SimpleOffer(isShow: false);
				break;
			case 1:
				offerPopup.WaitOffer(isShow: false);
				break;
			case 2:
				offerPopup.Analytics().ShowScreen(new ScreenVisit(ScreenType.OfferScreen, offerPopup.item.GetItemData().Name, 0));
				break;
			}
		});
		// t24 is 24 hours after DateTime's zero point. Subtracting a DateTime built from the
		// current time of day leaves the time remaining until midnight.
		t24 = new DateTime(0L).AddHours(24.0);
	}

	private void IapManagerOnPurchasingInitialize()
	{
		ShowPrice();
	}

	private void Start()
	{
		base.AnimShowPopup(BasePopup.ShowType.UPSCALE_TO_CENTER);
		this.Sounds().PlaySound(SoundType.FX_POPUP);
		// The hide callback is registered only while the default game screen is closed. In that
		// case any close without a purchase keeps the time offer running.
		if (!UiGameDefaultScreen.isOpened)
		{
			GetComponent<PopupHandler>().SetOnHideCallback(OnHideFinish);
		}
		rewardInfo = GameData.Instance.RewardInfo;
		shop = GameData.Instance.GetShop();
		nextText.text = Loc.Get("setHints.next");
		if (rewardInfo.IsAvaible(RewardType.HumanReward) && GameData.Instance.HumanGame != null)
		{
			// Human mode is chosen when no month has been watched yet, when the year differs, or
			// when the watched month differs from the calendar player's month.
			if (!UiHuman.LastWatchedMonth.HasValue || UiHuman.LastWatchedMonth.Value.Year != DateTime.Now.Year || UiHuman.LastWatchedMonth.Value.Month != UiHuman.GlobalCalendarPlayer.Month)
			{
				isRewardAvailable = true;
				screenReward = 2;
				// Modes 0 and 2 hide the timer block two parents up and the price group. Mode 1
				// hides only the wait group.
				timeToEndText.transform.parent.parent.gameObject.SetActive(value: false);
				priceGroup.SetActive(value: false);
				item = shop.GetItemByID(200);
			}
		}
		// The !isRewardAvailable check gives human mode priority, so the time offer is only
		// considered when human mode was not chosen.
		if (rewardInfo.IsAvaible(RewardType.TimeOfferReward) && GameData.Instance.NextOfferInfo != null && GameData.Instance.NextOfferInfo.Offer != null && !isRewardAvailable)
		{
			if (!GameData.Instance.NextOfferInfo.IsOfferExist)
			{
				isRewardAvailable = true;
				screenReward = 0;
				timeToEndText.transform.parent.parent.gameObject.SetActive(value: false);
				priceGroup.SetActive(value: false);
				item = shop.GetItemByID(1);
			}
			else if (GameData.Instance.NextOfferInfo.CanSeeOffer)
			{
				isRewardAvailable = true;
				screenReward = 0;
				timeToEndText.transform.parent.parent.gameObject.SetActive(value: false);
				priceGroup.SetActive(value: false);
				item = shop.GetItemByID(1);
			}
			else
			{
				isRewardAvailable = true;
				screenReward = 1;
				waitGroup.SetActive(value: false);
				item = shop.GetItemByID(1);
			}
		}
		if (isRewardAvailable)
		{
			ShowPrice();
		}
		// This endless rotation is tagged "animCircle" and killed in OnDestroy. SetUpdate(true)
		// keeps it turning while time is paused.
		animCircle.DORotate(new Vector3(0f, 0f, animCircle.rotation.z + 360f - 0.0001f), rotationSpeed, RotateMode.FastBeyond360).SetRelative(true).SetUpdate(isIndependentUpdate: true)
			.SetLoops(-1)
			.SetId("animCircle");
	}

	private void ShowPrice()
	{
		// Without an initialized IAPManager or an item, the price texts stay unchanged. In every
		// branch, mode 2 still starts the countdown at most once.
		if (IAPManager.Instance.IsInitialized() && item != null)
		{
			IapInfo iapInfo = IAPManager.Instance.GetIapInfo(item.GetItemData().ShopID);
			if (iapInfo != null)
			{
				oldPrice.text = iapInfo.old_price + " " + iapInfo.currency_code;
				// The old-price background shows only when the store returns an old price.
				oldPrice.transform.parent.GetComponent<Image>().enabled = !string.IsNullOrEmpty(iapInfo.old_price);
				newPrice.text = iapInfo.price_string + " " + iapInfo.currency_code;
				if (!isAdsOfferStart && screenReward == 2)
				{
					isAdsOfferStart = true;
					StartCoroutine(OfferTimerCoroutine());
				}
			}
			else if (!isAdsOfferStart && screenReward == 2)
			{
				isAdsOfferStart = true;
				StartCoroutine(OfferTimerCoroutine());
			}
		}
		else if (!isAdsOfferStart && screenReward == 2)
		{
			isAdsOfferStart = true;
			StartCoroutine(OfferTimerCoroutine());
		}
	}

	private void OnDestroy()
	{
		// Every button clears isFirstPress, so a popup closed through a button never pays the
		// reward here.
		if ((screenReward != 0) & isFirstPress)
		{
			Reward();
		}
		DOTween.Kill("animCircle", complete: false);
	}

	private IEnumerator RotateCoroutine()
	{
		yield return new WaitForSeconds(delayToFade);
		float fadeStep = 360f / rotationSpeed;
		while (fadeAmount < 360f)
		{
			fadeAmount += fadeStep;
			animCircle.Rotate(new Vector3(0f, 0f, animCircle.rotation.z - 0.002f));
			yield return null;
		}
		yield return new WaitForSeconds(delayToNext);
		base.AnimHidePopup(BasePopup.HideType.DOWNSCALE_TO_CENTER);
		bool flag = false;
		GameData.Instance.HumanGame.UpdateEnableSubsctiption();
		if (GameData.Instance.HumanGame.EnabledUntill.TotalHours <= 0.0)
		{
			flag = true;
		}
		yield return new WaitForSeconds(0.2f);
		switch (screenReward)
		{
		case 0:
			SimpleOffer(isShow: false);
			break;
		case 1:
			WaitOffer(isShow: false);
			break;
		case 2:
			this.Analytics().ShowScreen(new ScreenVisit(ScreenType.OfferScreen, item.GetItemData().Name, !flag ? 1 : 0));
			break;
		}
	}

	private IEnumerator OfferTimerCoroutine()
	{
		startOfferTime = DateTime.Now;
		// For example, opening at 18:30 puts 24:00 − 18:30 = 5 h 30 min on the timer.
		currentOfferTime = t24.Subtract(new DateTime(startOfferTime.TimeOfDay.Ticks));
		timeToEndText.text = currentOfferTime.ToString("hh'h'mm'м'");
		int currentCoins = 0;
		// When coinAmount is 20 or more, the label shows the player's coins plus one. Below 20 it
		// shows +0.
		if (coinAmount >= 20)
		{
			currentCoins = GameData.Instance.Coins + 1;
		}
		// Refreshes the coin label and the remaining time once per frame while the remainder is
		// positive.
		while (currentOfferTime > new TimeSpan(0L))
		{
			coinAmountText.text = "+" + currentCoins;
			currentOfferTime = t24.Subtract(new DateTime(DateTime.Now.TimeOfDay.Ticks));
			timeToEndText.text = currentOfferTime.ToString("hh'h'mm'м'");
			yield return null;
		}
		// Clears the input state before the popup hides.
		Input.ResetInputAxes();
		base.AnimHidePopup(BasePopup.HideType.DEFAULT);
		switch (screenReward)
		{
		case 0:
			SimpleOffer(isShow: false);
			break;
		case 1:
			WaitOffer(isShow: false);
			break;
		case 2:
			this.Analytics().ShowScreen(new ScreenVisit(ScreenType.OfferScreen, item.GetItemData().Name, 0));
			break;
		}
	}

	/// <summary>
	/// The free reward of the popup: coinAmount coins after a rewarded video.
	/// </summary>
	private void Reward()
	{
		// Coins are added only when the video reports success. A video that fails or is skipped
		// pays nothing.
		AdvertisingManager.Instance.ShowRewardedVideo("PLACEMENT_OFFER", this, delegate(bool result)
		{
			if (result)
			{
				this.Wallet().Add(coinAmount);
			}
		});
	}

	/// <summary>
	/// The time offer: shown now (isShow) or, once closed, left running for its day.
	/// </summary>
	private void SimpleOffer(bool isShow)
	{
		if (isShow)
		{
			Common.PopupManager.Instance.ShowOfferPopup(null);
		}
		else if (string.IsNullOrEmpty(StatisticsManager.Instance.EndOfferTime))
		{
			// The end time is written only once, and while a value is stored later closes leave it
			// alone. It is stored with DateTime.ToString, so its format follows the current
			// culture.
			StatisticsManager.Instance.EndOfferTime = DateTime.Now.AddDays(1.0).ToString();
		}
	}

	/// <summary>
	/// The offer still waiting for its time: shown now (isShow), else left as it is.
	/// </summary>
	private void WaitOffer(bool isShow)
	{
		if (isShow)
		{
			Common.PopupManager.Instance.ShowOfferPopup(null);
		}
	}

	/// <summary>
	/// Closed without a choice: the time offer keeps running.
	/// </summary>
	private void OnHideFinish()
	{
		SimpleOffer(isShow: false);
	}
}
