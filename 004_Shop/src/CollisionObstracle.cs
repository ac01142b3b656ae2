/*
 * Reacts only to its first collision, with any object: fills a CollisionDataModel from Factory
 * with the game time and the obstacle type's name, then raises the static event with that type.
 */
using System;
using UnityEngine;

public class CollisionObstracle : MonoBehaviour
{
	/// <summary>
	/// Static, so one subscriber hears the reports of every obstacle.
	/// </summary>
	public static event Action<ObstracleType> OnCollisionWithObstracle;
	[SerializeField]
	private ObstracleType obstracleType;
	private bool isCollision = false;
	private void OnCollisionEnter(Collision other)
	{
		if (!isCollision)
		{
			isCollision = true;
			CollisionDataModel collisionDataModel = Factory.CreateOrUpdateModel<CollisionDataModel>();
			collisionDataModel.Time = Time.time;
			collisionDataModel.Name = obstracleType.ToString();
			CollisionObstracle.OnCollisionWithObstracle?.Invoke(obstracleType);
		}
	}
}
