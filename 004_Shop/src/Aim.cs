/*
 * Draws an aiming guide as circles spaced along a quadratic Bezier curve, reusing a pool of child
 * circles. Each UpdateAim call shows the guide, derives the circle count from the curve's
 * control-polygon length, places and scales that many circles and hides the rest; DisableAim hides
 * it all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Aim : MonoBehaviour
{
	[SerializeField]
	private float beginScale = 0.3f;

	[SerializeField]
	private float scaleMultiplier = 1f;

	[SerializeField]
	private float countByDistance = 0.5f;

	[SerializeField]
	private MeshRenderer circlePrefab;

	private Transform firstTransform;

	private List<MeshRenderer> existedCircles = new List<MeshRenderer>();

	private void Awake()
	{
		// Hidden until the first UpdateAim call.
		base.gameObject.SetActive(false);
	}

	public void UpdateAim(BezieCurve curve)
	{
		base.gameObject.SetActive(true);
		Vector3 startPosition = curve.StartPoint.position;
		Vector3 controlPosition = curve.ControlPoint.position;
		Vector3 endPosition = curve.EndPoint.position;
		float distance = CalculateDistance(startPosition, controlPosition, endPosition);
		// Truncated: a length of 2.6 with countByDistance 0.5 gives 5 circles, and a result of 0
		// hides every circle.
		int circlesCount = (int)(distance / countByDistance);
		if (existedCircles.Count == 0)
		{
			foreach (MeshRenderer item in new List<MeshRenderer> { circlePrefab, circlePrefab })
			{
				MeshRenderer circle = UnityEngine.Object.Instantiate(item, base.transform.position, Quaternion.identity);
				circle.transform.SetParent(base.transform);
				circle.transform.parent = base.transform;
				existedCircles.Add(circle);
				circle.enabled = false;
			}
		}
		// The pool only grows; surplus circles are hidden by the last loop rather than destroyed.
		if (existedCircles.Count < circlesCount)
		{
			int missingCount = circlesCount - existedCircles.Count;
			for (int i = 0; i < missingCount; i++)
			{
				MeshRenderer circle = UnityEngine.Object.Instantiate(circlePrefab, base.transform.position, Quaternion.identity);
				circle.transform.SetParent(base.transform);
				circle.transform.parent = base.transform;
				existedCircles.Add(circle);
			}
		}
		for (int j = 0; j < circlesCount; j++)
		{
			existedCircles[j].enabled = true;
			// t runs 0, 1/n, up to (n-1)/n, so with 5 circles t goes from 0 to 0.8 and no circle
			// sits on the end point.
			Vector3 positionByTime = GetPositionByTime(startPosition, controlPosition, endPosition, 1f / circlesCount * j);
			existedCircles[j].transform.localPosition = positionByTime;
			// Size grows along the curve: with beginScale 0.3 and multiplier 1, five circles get
			// 0.3, 0.5, 0.7, 0.9 and 1.1.
			float scale = beginScale + 1f / circlesCount * j * scaleMultiplier;
			existedCircles[j].transform.transform.localScale = new Vector3(scale, scale, scale);
		}
		for (int k = circlesCount; k < existedCircles.Count; k++)
		{
			existedCircles[k].enabled = false;
		}
	}

	public void DisableAim()
	{
		base.gameObject.SetActive(false);
	}

	public void SetBallTransform(Transform ballTransform)
	{
		firstTransform = ballTransform;
	}

	private float CalculateDistance(Vector3 p0, Vector3 p1, Vector3 p2)
	{
		return Vector3.Distance(p0, p1) + Vector3.Distance(p1, p2);
	}

	private Vector3 GetPositionByTime(Vector3 p0, Vector3 p1, Vector3 p2, float time)
	{
		return Mathf.Pow(1f - time, 2f) * p0 + 2f * (1f - time) * time * p1 + Mathf.Pow(time, 2f) * p2;
	}
}
