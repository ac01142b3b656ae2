/*
 * On the first collision from an object on layer 8, moves the water effect to each contact point
 * in turn and starts it there; each collision is logged with the collider's name.
 */
using UnityEngine;

public class Hydrant : MonoBehaviour
{
	[SerializeField]
	private EffectHandler waterEffectPrefab;
	private bool isEffectPlayed = false;
	private void OnCollisionEnter(Collision other)
	{
		Debug.Log($"Объект {other.collider.name}");
		if (!isEffectPlayed && other.gameObject.layer == 8)
		{
			isEffectPlayed = true;
			foreach (ContactPoint contact in other.contacts)
			{
				waterEffectPrefab.transform.position = contact.point;
				waterEffectPrefab.StartEffect();
			}
		}
	}
}
