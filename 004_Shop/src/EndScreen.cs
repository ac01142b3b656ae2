/*
 * Base end-of-level screen. Show stores the EndScreenInfo passed in and displays its skin name and
 * coin count. Start hooks the next-level button to the virtual NextLevel, which raises
 * OnNextLevel. Subclasses override these methods and call the base versions.
 */
using System;
using DG.Tweening;
using Services.Economic;
using Services.Economic.Parameters;
using Services.Tips;
using Shop.CoolShop;
using UnityEngine;
using UnityEngine.UI;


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
	/// The number of coins this screen awards. StartCoinAnimation flies this many, and subclasses
	/// set it.
	/// </summary>
	protected int screenReward;
	protected RewardInfo rewardInfo;
	protected Shop.IShop coolShop;

	protected EndScreenInfo endScreenInfo;

	/* PROTECTED METHODS */

	protected override void OnDestroy()
	{
		// Kills any running coin tween and removes the listener added in Start before the base
		// teardown.
		coinAnimationInfo.coinAnimationTween?.Kill();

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
		// screenInfo must be an EndScreenInfo, since the cast throws for any other type. The value
		// is kept for subclasses, which read it in Start.
		endScreenInfo = (EndScreenInfo) screenInfo;
		levelText.text = $"{endScreenInfo.skinName}";
		coinsRewardText.text = endScreenInfo.coinsCount.ToString();
		
		

	}

	/* MONO */

	public virtual void Start() => nextLevelButton.onClick.AddListener(NextLevel);
	
	protected void StartCoinAnimation(Action callback)
	{
		// The coins fly from the reward label into the balance; callback runs when they landed.
		UiManager.Instance.StartCoroutine(UiManager.Instance.StartCoinAnimation(
			new CoinAnimationInfo(coinsRewardText.transform.position, GameSoundType.CoinCollect), screenReward, callback, null));
	}

	protected virtual void NextLevel()
	{
		
		OnNextLevel?.Invoke();
	}
}
