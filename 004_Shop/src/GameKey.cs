/*
 * A collectible key that shows an idle effect from Start. On the first entry of a ball without a
 * custom skin, it swaps that effect for a collect effect, plays a sound and raises
 * OnGameKeyCollected; the key object itself stays.
 */
using UnityEngine;

public class GameKey : MonoBehaviour
{
	[SerializeField]
	private EffectHandler collectEffect;

	[SerializeField]
	private Transform collectEffectTransform;

	[SerializeField]
	private EffectHandler idleEffect;

	[SerializeField]
	private Transform idleEffectTransform;

	private bool isKeyCollected;

	private EffectHandler currentEffect;

	public event System.Action OnGameKeyCollected;

	private void Start()
	{
		currentEffect = Object.Instantiate(idleEffect, idleEffectTransform.position, Quaternion.identity, idleEffectTransform);
	}

	private void OnTriggerEnter(Collider other)
	{
		Ball ball = other.GetComponent<Ball>();
		if (ball && !ball.SkinRoot.RootSkin.IsCustomSkin && !isKeyCollected)
		{
			// Start must have run, since currentEffect is created there.
			Object.Destroy(currentEffect.gameObject);
			currentEffect = Object.Instantiate(collectEffect, collectEffectTransform.position, Quaternion.identity, collectEffectTransform);
			SoundManger.Instance?.Play(GameSoundType.KeyCollect);
			isKeyCollected = true;
			if (this.OnGameKeyCollected != null)
			{
				this.OnGameKeyCollected();
			}
		}
	}
}
