/*
 * A collectible coin that pays Hard currency once when a ball without a custom skin enters its
 * trigger. It then plays an effect, sound and haptics, raises its instance and static events, and
 * destroys itself, also removing its idle effect.
 */
using System;
using UnityEngine;

public class Coin : MonoBehaviour
{
	[SerializeField]
	private int addedCoinsCount;

	[SerializeField]
	private EffectHandler idleEffect;

	[SerializeField]
	private EffectHandler collisionEffectPrefab;

	private bool isCoinsCollected;

	public event Action<Coin> OnCoinsCollected;

	public static event Action<Coin> OnCoinCollected;

	public CoinStatus status;

	public int AddedCoinsCount
	{
		get
		{
			return addedCoinsCount;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		Ball ball = other.GetComponent<Ball>();
		// Custom-skin balls pass through without collecting.
		if (ball && !ball.SkinRoot.RootSkin.IsCustomSkin && !isCoinsCollected)
		{
			if (CurrencyWalletModel.Instance != null)
			{
				CurrencyWalletModel.Instance.AddCoins(Currency.Hard, addedCoinsCount);
			}
			if (collisionEffectPrefab)
			{
				EffectHandler effectHandler = UnityEngine.Object.Instantiate(collisionEffectPrefab, base.transform.position, Quaternion.identity);
				// The collision effect removes itself after its own Duration.
				UnityEngine.Object.Destroy(effectHandler.gameObject, effectHandler.Duration);
			}
			SoundManger.Instance?.Play(GameSoundType.CoinCollect);
			Taptic.TryPlay(MoreMountains.NiceVibrations.HapticTypes.MediumImpact);
			// Set before the events, so a repeated trigger entry is ignored.
			isCoinsCollected = true;
			status = CoinStatus.fly;
			if (OnCoinsCollected != null)
			{
				OnCoinsCollected(this);
			}
			if (OnCoinCollected != null)
			{
				OnCoinCollected(this);
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnDestroy()
	{
		if (idleEffect)
		{
			UnityEngine.Object.Destroy(idleEffect.gameObject);
		}
	}
}
