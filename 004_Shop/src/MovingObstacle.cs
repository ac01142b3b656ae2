/*
 * Moves a rigidbody back and forth between two transforms with DOTween, shaping position and
 * rotation with optional curves. StartMove waits startDelay, then ChangeDirection flips the leg
 * and starts a tween whose completion calls ChangeDirection again, so the loop runs until StopMove
 * kills the tweens tagged with this component. With isUseFromAsTo the return leg reuses the
 * outbound curves, duration and delay.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MovingObstacle : MonoBehaviour
{
	public Rigidbody movingTransform;
	public bool isTo;
	public Transform toTransform;
	public Transform fromTransfrom;
	public float startDelay;
	[Header("MoveToTransform")]
	public float toDuration;
	public AnimationCurve toAnimationCurve;
	public float toDelay;
	public AnimationCurve toRotateAnimationCurve;
	[Header("MoveToTransform")]
	public bool isUseFromAsTo;
	public float fromDuration;
	public float fromDelay;
	public AnimationCurve fromAnimationCurve;
	public AnimationCurve fromRotateAnimationCurve;
	private bool isCurrentTo = false;
	private float dir = 1f;
	private AnimationCurve ToAnimationCurve => toAnimationCurve;
	private AnimationCurve FromAnimationCurve => isUseFromAsTo ? toAnimationCurve : fromAnimationCurve;
	private AnimationCurve ToRotateAnimationCurve => toRotateAnimationCurve;
	private AnimationCurve FromRotateAnimationCurve => isUseFromAsTo ? toRotateAnimationCurve : fromRotateAnimationCurve;
	private float ToDuration => toDuration;
	private float FromDuration => isUseFromAsTo ? toDuration : fromDuration;
	private float ToDelay => toDelay;
	private float FromDelay => isUseFromAsTo ? toDelay : fromDelay;
	/// <summary>
	/// After startDelay the obstacle heads for toTransform (or fromTransfrom when isTo is off) and
	/// then goes back and forth between them.
	/// </summary>
	private void StartMove()
	{
		StopMove();
		// Pre-flipped so the first flip lands on the chosen leg: isTo true gives false here,
		// flipped to true, heading to toTransform.
		isCurrentTo = !isTo;
		// SetId lets StopMove kill this delayed call; SetLink ends it together with the
		// GameObject.
		DOVirtual.DelayedCall(startDelay, ChangeDirection).SetId(this).SetLink(gameObject);
	}
	private void Start()
	{
		StartMove();
	}
	private void OnDestroy()
	{
		StopMove();
	}
	public void StopMove()
	{
		// Kills both the pending start delay and the running leg, as both carry this id.
		DOTween.Kill(this);
	}
	private void MoveAndRotate(Vector3 endPosition, float delay, AnimationCurve moveCurve, AnimationCurve rotateCurve, Vector3 endEulerAngle, float duration, Action callback = null)
	{
		// The start pose is read when the leg is scheduled, before its delay, so the leg eases
		// from where the body stood then.
		var startPosition = movingTransform.position;
		var startRotation = movingTransform.rotation;
		var endRotation = Quaternion.Euler(endEulerAngle);
		// Tweens a plain 0 to 1 value over duration; the setter maps it through the curves, so the
		// Linear ease leaves all shaping to them.
		DOTween.To(() => 0f, time =>
			{
				// While disabled the value keeps running but the body stays put, so on re-enable
				// it jumps to the current point of the leg.
				if (!isActiveAndEnabled)
					return;
				movingTransform.MovePosition(Vector3.LerpUnclamped(startPosition, endPosition, Evaluate(moveCurve, time)));
				movingTransform.MoveRotation(Quaternion.SlerpUnclamped(startRotation, endRotation, Evaluate(rotateCurve, time) * dir));
			}, 1f, duration)
			.SetDelay(delay)
			.SetEase(Ease.Linear)
			.SetId(this)
			.OnComplete(() => callback?.Invoke());
	}
	private static float Evaluate(AnimationCurve curve, float time)
	{
		// A missing or keyless curve falls back to linear progress: time 0.3 gives 0.3.
		return curve != null && curve.length > 0 ? curve.Evaluate(time) : time;
	}
	private void ChangeDirection()
	{
		isCurrentTo = !isCurrentTo;
		dir = isCurrentTo ? 1f : -1f;
		if (isCurrentTo)
			MoveAndRotate(toTransform.position, ToDelay, ToAnimationCurve, ToRotateAnimationCurve, toTransform.eulerAngles, ToDuration, ChangeDirection);
		else
			MoveAndRotate(fromTransfrom.position, FromDelay, FromAnimationCurve, FromRotateAnimationCurve, fromTransfrom.eulerAngles, FromDuration, ChangeDirection);
	}
}
