/*
 * Gear that stays kinematic until Break throws it loose. The first ball contact is reported
 * through OnBallCollision with the ball's relative velocity and position, which match Break's two
 * parameters.
 */
using System;
using UnityEngine;

public class Equipment : MonoBehaviour
{
	[SerializeField]
	private float forceCoefficient = 30f;
	[SerializeField]
	private Rigidbody mainRigidbody;
	private bool wasBreak = false;
	private bool wasBallCollision = false;
	private Collider collider;
	public event Action<Vector3, Vector3> OnBallCollision;
	private void Start()
	{
		collider = GetComponent<Collider>();
	}
	public void Break(Vector3 velocity, Vector3 position)
	{
		// wasBreak makes every later call a no-op, so a piece is knocked off once.
		if (!wasBreak)
		{
			wasBreak = true;
			mainRigidbody.isKinematic = false;
			mainRigidbody.angularVelocity += new Vector3(UnityEngine.Random.Range(-30f, 30f), UnityEngine.Random.Range(-30f, 30f), UnityEngine.Random.Range(-30f, 30f));
			// Points from the hit position towards this object, scaled by speed times
			// forceCoefficient: speed 2 with the default 30 gives 60.
			Vector3 knockVelocity = (base.transform.localPosition - position).normalized * velocity.magnitude * forceCoefficient;
			// The vertical part is replaced by half that, 30 in the example, so the piece never
			// flies downward.
			knockVelocity.y = velocity.magnitude * forceCoefficient / 2f;
			mainRigidbody.velocity = knockVelocity;
		}
	}
	/// <summary>
	/// The first hit by the ball reports the ball's speed and position.
	/// </summary>
	private void OnCollisionEnter(Collision other)
	{
		if (wasBallCollision || other.gameObject.GetComponent<Ball>() == null)
		{
			return;
		}
		wasBallCollision = true;
		OnBallCollision?.Invoke(other.relativeVelocity, other.transform.position);
	}
	public void Disable()
	{
		// Needs Start to have run first, since that is where collider is fetched.
		collider.enabled = false;
		mainRigidbody.isKinematic = true;
	}
}
