/*
 * Forwards each collision and trigger entry on this object to subscribers through plain C# events.
 */
using System;
using UnityEngine;

public class PhysicsPart : MonoBehaviour
{
	public event Action<Collision> OnCollision;
	public event Action<Collider> OnTrigger;
	private void OnCollisionEnter(Collision other)
	{
		this.OnCollision?.Invoke(other);
	}
	private void OnTriggerEnter(Collider other)
	{
		this.OnTrigger?.Invoke(other);
	}
}
