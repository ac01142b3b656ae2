/*
 * Listens to the ragdolls of its enemies. At the first knock-down it stops its own and every
 * listed moving obstacle, swaps in the after-collision controller, turns its collider off, shows
 * each enemy's goal emoji and removes itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovingFootballGoal : MonoBehaviour
{
	[SerializeField]
	private List<Enemy> enemies;
	[SerializeField]
	private List<MovingObstacle> allMovingObstacles;
	[SerializeField]
	private RuntimeAnimatorController afterCollisionController;
	/// <summary>
	/// The goal stops once one of its enemies is knocked down.
	/// </summary>
	private void Start()
	{
		foreach (Enemy enemy in enemies)
		{
			if (enemy != null && enemy.Ragdoll != null)
			{
				enemy.Ragdoll.OnRagdollEnable += RagdollHuman_OnRagdollEnable;
			}
		}
	}
	private void OnDestroy()
	{
		foreach (Enemy enemy in enemies)
		{
			if (enemy != null && enemy.Ragdoll != null)
			{
				enemy.Ragdoll.OnRagdollEnable -= RagdollHuman_OnRagdollEnable;
			}
		}
	}
	private void RagdollHuman_OnRagdollEnable()
	{
		// Requires a MovingObstacle and a Collider on this object; the Animator is optional.
		GetComponent<MovingObstacle>().enabled = false;
		Animator animator = GetComponent<Animator>();
		if (animator != null)
		{
			animator.runtimeAnimatorController = afterCollisionController;
		}
		GetComponent<Collider>().enabled = false;
		foreach (Enemy enemy in enemies)
		{
			if (enemy != null)
			{
				enemy.ShowEmojiOnGoal();
			}
		}
		foreach (MovingObstacle movingObstacle in allMovingObstacles)
		{
			if (movingObstacle != null)
			{
				movingObstacle.enabled = false;
			}
		}
		// The object goes after 4 seconds, while this component is destroyed at the end of the
		// frame, and its OnDestroy unsubscribes, so a later knock-down does not rerun this.
		Object.Destroy(base.gameObject, 4f);
		Object.Destroy(this);
	}
}
