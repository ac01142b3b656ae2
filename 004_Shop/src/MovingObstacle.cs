using System;
using UnityEngine;

/// <summary>
/// Moves a rigidbody between fromTransfrom and toTransform. Each leg has its own duration, delay,
/// movement curve and rotation curve.
/// </summary>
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
	private AnimationCurve ToAnimationCurve => null;
	private AnimationCurve FromAnimationCurve => null;
	private AnimationCurve ToRotateAnimationCurve => null;
	private AnimationCurve FromRotateAnimationCurve => null;
	private float ToDuration => 0f;
	private float FromDuration => 0f;
	private float ToDelay => 0f;
	private float FromDelay => 0f;
	private void StartMove()
	{
	}
	private void Start()
	{
	}
	private void OnDestroy()
	{
	}
	public void StopMove()
	{
	}
	/// <summary>
	/// The callback defaults to null, so a leg may end without a follow-up step.
	/// </summary>
	private void MoveAndRotate(Vector3 endPosition, float delay, AnimationCurve moveCurve, AnimationCurve rotateCurve, Vector3 endEulerAngle, float duration, Action callback = null)
	{
	}
	private void ChangeDirection()
	{
	}
}
