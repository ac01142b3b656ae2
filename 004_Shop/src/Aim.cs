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
		base.gameObject.SetActive(false);
	}

	public void UpdateAim(BezieCurve curve)
	{
		base.gameObject.SetActive(true);
		Vector3 position = curve.StartPoint.position;
		Vector3 position2 = curve.ControlPoint.position;
		Vector3 position3 = curve.EndPoint.position;
		// The two control-polygon legs are summed, which is at least the curve length.
		float num = CalculateDistance(position, position2, position3);
		// One circle per countByDistance units, e.g. 2.3 / 0.5 gives 4 circles. 0 hides all of
		// them.
		int num2 = (int)(num / countByDistance);
		if (existedCircles.Count == 0)
		{
			// Two circles are made up front and start disabled.
			foreach (MeshRenderer item in new List<MeshRenderer> { circlePrefab, circlePrefab })
			{
				MeshRenderer t = UnityEngine.Object.Instantiate(item, base.transform.position, Quaternion.identity);
				t.transform.SetParent(base.transform);
				t.transform.parent = base.transform;
				existedCircles.Add(t);
				t.enabled = false;
			}
		}
		if (existedCircles.Count < num2)
		{
			int num3 = num2 - existedCircles.Count;
			for (int i = 0; i < num3; i++)
			{
				MeshRenderer t2 = UnityEngine.Object.Instantiate(circlePrefab, base.transform.position, Quaternion.identity);
				t2.transform.SetParent(base.transform);
				t2.transform.parent = base.transform;
				existedCircles.Add(t2);
			}
		}
		for (int j = 0; j < num2; j++)
		{
			existedCircles[j].enabled = true;
			// t runs from 0 to (n-1)/n, so with 4 circles t is 0, 0.25, 0.5, 0.75 and the end
			// point gets none.
			Vector3 positionByTime = GetPositionByTime(position, position2, position3, 1f / (float)num2 * (float)j);
			existedCircles[j].transform.localPosition = positionByTime;
			// Grows from beginScale, e.g. 0.3, 0.55, 0.8, 1.05 for 4 circles with multiplier 1.
			float num4 = beginScale + 1f / (float)num2 * (float)j * scaleMultiplier;
			existedCircles[j].transform.transform.localScale = new Vector3(num4, num4, num4);
		}
		// Pooled circles beyond this count are hidden, not destroyed.
		for (int k = num2; k < existedCircles.Count; k++)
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
		// Quadratic Bezier: (1-t)²p0 + 2(1-t)t p1 + t²p2.
		return Mathf.Pow(1f - time, 2f) * p0 + 2f * (1f - time) * time * p1 + Mathf.Pow(time, 2f) * p2;
	}
}
