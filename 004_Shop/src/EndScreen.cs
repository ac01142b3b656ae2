using System;
using DG.Tweening;
using Services.Analytics;
using Services.Levels.Info;
using Evrora.MiniGame.Chain;
using Services.ABTest;
using Services.Ads;
using Services.ActionHandling;
using Services.Attribution;
using Services.Economic;
using Services.Economic.Parameters;
using Services.GameTime;
using Services.Location;
using Services.ObjectPool;
using Services.ObjectPool.Internal;
using Services.Promotions;
using Services.RealMoneyOffers;
using Services.ResourceProvider;
using Services.Save;
using Services.MuzzleMoney;
using Services.Scratcher;
using Services.Sounds;
using Services.Tips;
using ServiceLocator;
using Services.Shop;
using Services.InappFactory;
using Services.Keys;
using Services.Promotions.ScratcherPromos;
using Services.Sale;
using Services.CustomSales;
using Services.Ads.Applovin.Fullscreen;
using Services.Ads.InterRewarded;
using Services.Promotions.BannerOffers;
using Services.Promotions.BoostPromos;
using Services.Tournament;
using Services.Tournament.TournamentLeaderboard;
using Services.Tournament.TournamentStates;
using Shop.CoolShop;
using Stores.RandomChest;
using Stores.ShopSKU;
using Stores.Sku;
using Stores.Sku.Conditions;
using Ui.Screens.DailyRewards;
using Ui.Statusbar;
using UiScreens.RateUs;
using Services.DailyTask;
using Services.DailyTask.DailyTaskDataProvider;
using Services.DailyTask.DailyTaskView;
using Services.Shop.States;
using Stores.Economic.OfferTriggers;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Base end screen. Show stores the screen info, and Start hooks the next-level button to
/// NextLevel.
/// </summary>
public class EndScreen : BaseScreen
{
	/* STATIC CALLBACKS */
	
	public static event Action OnNextLevel;
	public static event Action OnEndCliam;

	[SerializeField, Header("Coins")]
	protected CoinAnimationInfo coinAnimationInfo;

	[SerializeField] private Text levelText;
	[SerializeField] protected Text coinsRewardText;
	[SerializeField] protected Button nextLevelButton;

	[SerializeField, Header("Effects")]
	private EffectHandler collectCoinEffect;
	[SerializeField] private Transform collectEffectTransform;
	[SerializeField] private EffectHandler winIdleEffect;
	[SerializeField] private Transform idleEffectTransform;
	[SerializeField] private EffectHandler coinIdleEffect;
	[SerializeField] private Transform coinIdleEffectTransform;
	
	/// <summary>
	/// Set by subclasses before use. ChallengeEndScreen fills it in Start, and StartCoinAnimation
	/// reads it.
	/// </summary>
	protected int screenReward;
	protected RewardInfo rewardInfo;
	protected Shop.IShop coolShop;

	protected EndScreenInfo endScreenInfo;

	/* PROTECTED METHODS */

	protected override void OnDestroy()
	{
		// The null check covers screens where no coin tween was ever started.
		coinAnimationInfo.coinAnimationTween?.Kill();

		// Removes the NextLevel listener that Start added.
		nextLevelButton.onClick.RemoveAllListeners();

		base.OnDestroy();
	}

	protected virtual void Awake()
	{
	}

	/* PUBLIC METHODS */

	public override void Show(object screenInfo)
	{
		base.Show(screenInfo);
		// screenInfo must be an EndScreenInfo. Any other type throws here, and null fails on the
		// next line.
		endScreenInfo = (EndScreenInfo) screenInfo;
		levelText.text = $"{endScreenInfo.skinName}";
		
		

	}

	/* MONO */

	public virtual void Start() => nextLevelButton.onClick.AddListener(NextLevel);
	
	/// <summary>
	/// Plays the coin animation for screenReward, so set screenReward before calling this.
	/// </summary>
	protected void StartCoinAnimation(Action callback)
	{
		
		topPanel.PlayCoinAnimation(new Vector2(), screenReward);
	}

	/// <summary>
	/// Overrides run their own steps first and call this last, so the event fires after them.
	/// </summary>
	protected virtual void NextLevel()
	{
		
		OnNextLevel?.Invoke();
	}
}
