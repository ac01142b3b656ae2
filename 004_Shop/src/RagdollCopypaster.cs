/*
 * Copies local position, rotation and scale onto every transform of each target hierarchy from the
 * first same-named transform under from, inactive ones included; each target name needs a match
 * there.
 */
using System.Collections.Generic;
using UnityEngine;

public class RagdollCopypaster : MonoBehaviour
{
	public GameObject from;

	public List<GameObject> tos;

	public void Copy()
	{
		for (int i = 0; i < tos.Count; i++)
		{
			List<Transform> fromChildrenObjects = new List<Transform>(from.GetComponentsInChildren<Transform>(true));
			Transform[] componentsInChildren = tos[i].GetComponentsInChildren<Transform>(true);
			foreach (Transform target in componentsInChildren)
			{
				Transform source = fromChildrenObjects.Find((Transform val) => val.gameObject.name == target.gameObject.name);
				target.localPosition = source.localPosition;
				target.localEulerAngles = source.localEulerAngles;
				target.localScale = source.localScale;
			}
		}
	}
}
