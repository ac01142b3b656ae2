using System;
using Services.Ads;
using DG.Tweening;
using Services;
using Services.Levels;
using Ui.Screens;
using Services.ObjectPool;
using Services.ObjectPool.Internal;
using Services.Economic;
using Services.Economic.Parameters;
using Services.ResourceProvider;
using Services.Save;
using Services.Sounds;
using Services.Tips;
using Services.ABTest;
using Services.FortuneWheel;
using Stores.RandomChest;
using Ui.Screens.DailyRewards;
using UnityEngine;
using UnityEngine.UI;
using Services.Keys;
using Assets.Scripts.Services.Ads.Applovin;
using Services.Analytics;

/// <summary>
/// Developer screen. Every control is wired once in Start.
/// </summary>
public class DebugScreen : BaseScreen
{
	[SerializeField] private Button closeBtn;

	[SerializeField] private Button setLevelBtn;
	[SerializeField] private Button resetBtn;
	[SerializeField] private InputField levelNomber;

	[SerializeField] private Dropdown testPopupDropDown;
	[SerializeField] private Button showTestPopupButton;
	[SerializeField] private Button addKeyButton;
	[SerializeField] private Button addCoinButton;
	[SerializeField] private InputField coinAmount;
	[SerializeField] private Toggle isAllOpen;
	
	[SerializeField] private Button challengeButton;
	[SerializeField] private InputField challengeNumber;

	public static event Action<int> OnSetLevel;
	public static event Action OnAddKey;
	public static event Action OnClose;

	private void Start()
	{
		closeBtn.onClick.AddListener(() => OnClose?.Invoke());

		
		setLevelBtn.onClick.AddListener((delegate
		{
			// Int32.Parse throws on empty or non-numeric input. In that case OnSetLevel is not
			// raised.
			OnSetLevel?.Invoke(Int32.Parse(levelNomber.text));
		}));

		resetBtn.onClick.AddListener((delegate
		{
			// This wipes every PlayerPrefs key, not only level progress. Save writes the change to
			// disk at once.
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
		}));

		addKeyButton.onClick.AddListener((delegate
		{
			// Bumps the stored video count from keysService, or starts it at 1 when the key is
			// absent, before notifying OnAddKey.
			if (PlayerPrefs.HasKey("countKeyWatchVideoForChest"))
				PlayerPrefs.SetInt("countKeyWatchVideoForChest", keysService.VideosWatchedCount + 1);
			else
				PlayerPrefs.SetInt("countKeyWatchVideoForChest", 1);
			OnAddKey?.Invoke();
		}));

		addCoinButton.onClick.AddListener((delegate
		{
			// The amount is parsed three times. A bad entry throws at the analytics call, before
			// any coins are added.
			analyticsService.OnResourceSpent(CurrencyType.Coin, Int32.Parse(coinAmount.text), "BuySomething", "Hats", "CoolHat"/*itemID*/);
			PlayerData.I.coins += Int32.Parse(coinAmount.text);
			// coins and coinsWallet both grow by the same amount, and the views are then
			// refreshed.
			PlayerData.I.coinsWallet += Int32.Parse(coinAmount.text);
			coinsView.Show();
			selectShopDrawer.SetVisibility();
		}));

		showTestPopupButton.onClick.AddListener((delegate
		{
			var typeValue = testPopupDropDown.captionText.text;
			// The dropdown caption must match a prefab key suffix, for example "TestPopUp" plus
			// the caption.
			var testPopUP = screenPrefabs[$"TestPopUp{typeValue}"];
			// This changes the prefab entry itself, so the setting carries over to later shows.
			testPopUP.objectSettings.isPersistentScreen = false;
			var screenInstance = screenService.ShowScreen(testPopUP);
			screenInstance.Show(new MenuScreen.ScreenInfo(Skin.SKIN_EASY));
		}));
		isAllOpen.onValueChanged.AddListener((bool type) => debugService.debugData.isAllOpen = type);

		challengeButton.onClick.AddListener((delegate
		{
			challengeService.isChallengeTest = true;
			challengeService.challengeTestNumber = Int32.Parse(challengeNumber.text);
		}));
	}
}
