using System;
using Common;
using DG.Tweening;
using Profile;
using Services;
using Ui.Screens;
using Services.Economic;
using Services.Economic.Parameters;
using Services.Tips;
using Services.Keys;
using UnityEngine;
using UnityEngine.UI;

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

	private readonly KeysService keysService = new KeysService();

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
			// Bumps the stored video count, or starts it at 1 when the key is absent, before
			// notifying OnAddKey.
			if (PlayerPrefs.HasKey("countKeyWatchVideoForChest"))
				PlayerPrefs.SetInt("countKeyWatchVideoForChest", keysService.VideosWatchedCount + 1);
			else
				PlayerPrefs.SetInt("countKeyWatchVideoForChest", 1);
			OnAddKey?.Invoke();
		}));

		addCoinButton.onClick.AddListener((delegate
		{
			// The amount is parsed twice. A bad entry throws at the analytics call, before
			// any coins are added.
			AnalyticsManager.Instance.OnResourceSpent(CurrencyType.Coin, Int32.Parse(coinAmount.text), "BuySomething", "Hats", "CoolHat"/*itemID*/);
			// The wallet grows by the amount, and the views are then refreshed.
			Inst.AddCoins(Int32.Parse(coinAmount.text));
			UiManager.Instance.NeedShowCoinBar();
			selectShopDrawer.SetVisibility();
		}));

		showTestPopupButton.onClick.AddListener((delegate
		{
			var typeValue = testPopupDropDown.captionText.text;
			// The dropdown caption must name a PopupType, for example "GameKey".
			PopupManager.Instance.SHOW_TEST_POPUP((PopupType)Enum.Parse(typeof(PopupType), typeValue));
		}));
		isAllOpen.onValueChanged.AddListener((bool isOn) => debugService.debugData.isAllOpen = isOn);

		challengeButton.onClick.AddListener((delegate
		{
			challengeService.isChallengeTest = true;
			challengeService.challengeTestNumber = Int32.Parse(challengeNumber.text);
		}));
	}
}
