/*
 * Scores a ball that enters the goal trigger, once until ResetGoal is called. A score plays
 * haptics and sound, starts the big, goal and barbell effects when they are set, and then raises
 * the static announcer event and the instance OnGoal with a position. A collision with an obstacle
 * only punches the goal's scale.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class FootballGoal : MonoBehaviour
{
	public static event Action OnAnnouncerGoal;
	public event Action<Vector3> OnGoal;
	[SerializeField]
	private Transform keyTransform;
	[SerializeField]
	private EffectHandler barbellsEffectPrefab;
	[SerializeField]
	private EffectHandler goalEffectPrefab;
	[SerializeField]
	private EffectHandler goalBigEffectPrefab;
	[SerializeField]
	private Transform[] goalBigTransforms;
	[SerializeField]
	private float goalBigEffectDelay;
	private bool isGoal = false;
	public Transform KeyTransform => null;
	private void OnDestroy()
	{
		StopAllCoroutines();
	}
	public void ResetGoal()
	{
		isGoal = false;
	}
	private void OnTriggerEnter(Collider other)
	{
		if (isGoal)
		{
			return;
		}
		Ball ball = other.GetComponent<Ball>();
		// Anything other than a ball leaves isGoal unset, so a later ball can still score.
		if (!(ball == null))
		{
			isGoal = true;
			Taptic.TryPlay(MoreMountains.NiceVibrations.HapticTypes.Success);
			SoundManger.Instance?.Play(GameSoundType.Goal);
			if (goalBigEffectPrefab != null)
			{
				goalBigEffectPrefab.StartBigEffect(goalBigTransforms, goalBigEffectDelay);
			}
			EffectHandler.CreateGoalText();
			if (goalEffectPrefab != null)
			{
				// The referenced effect object itself is moved under the goal and reused rather
				// than instantiated, so a second goal after ResetGoal restarts the same object.
				goalEffectPrefab.transform.SetParent(base.transform);
				goalEffectPrefab.transform.localPosition = new Vector3(0f, 0f, -1f);
				goalEffectPrefab.transform.localScale = Vector3.one;
				goalEffectPrefab.gameObject.SetActive(value: true);
				goalEffectPrefab.Init();
				goalEffectPrefab.StartEffect();
			}
			if (barbellsEffectPrefab != null)
			{
				// The barbell effect starts where the ball is at the moment it enters.
				barbellsEffectPrefab.transform.position = ball.transform.position;
				barbellsEffectPrefab.ChangeSortingOrder();
				barbellsEffectPrefab.gameObject.SetActive(value: true);
				barbellsEffectPrefab.Init();
				barbellsEffectPrefab.StartEffect();
			}
			// OnGoal reports keyTransform's position when one is set, else the ball's position.
			Vector3 position = (keyTransform == null) ? ball.transform.position : keyTransform.position;
			OnAnnouncerGoal?.Invoke();
			this.OnGoal?.Invoke(position);
		}
	}
	private void OnCollisionEnter(Collision other)
	{
		CollisionObstracle obstacle = other.gameObject.GetComponent<CollisionObstracle>();
		if (obstacle != null)
		{
			// A 0.3 s punch that swells the goal in x and z while squeezing it slightly in height,
			// then settles back to its scale.
			base.transform.DOPunchScale(new Vector3(0.6f, -0.05f, 3.221f), 0.3f).SetEase(Ease.OutBack);
		}
	}
}
