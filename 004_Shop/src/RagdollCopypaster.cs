using System.Collections.Generic;
using UnityEngine;

public class RagdollCopypaster : MonoBehaviour
{
	public GameObject from;

	public List<GameObject> tos;

	/// <summary>
	/// Copies local poses by object name from `from` onto each object in `tos`, inactive children
	/// included. Every name under a target must exist under `from`; the first match in hierarchy
	/// order is used.
	/// </summary>
	public void Copy()
	{
		for (int i = 0; i < tos.Count; i++)
		{
			List<Transform> fromChildrenObjects = new List<Transform>(from.GetComponentsInChildren<Transform>(true));
			Transform[] componentsInChildren = tos[i].GetComponentsInChildren<Transform>(true);
			foreach (Transform j in componentsInChildren)
			{
				Transform transform = fromChildrenObjects.Find((Transform val) => val.gameObject.name == j.gameObject.name);
				j.localPosition = transform.localPosition;
				j.localEulerAngles = transform.localEulerAngles;
				j.localScale = transform.localScale;
			}
		}
	}
}
