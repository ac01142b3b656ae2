/*
 * Evaluates Bezier curves of any point count in Bernstein form, using binomial rows that
 * InitBezier must precompute for degrees 1 to 12.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public static partial class HelperScripts
{
	private static Dictionary<int, int[]> binomicalCoefficients = new Dictionary<int, int[]>();

	public static void InitBezier()
	{
		binomicalCoefficients = new Dictionary<int, int[]>();
		for (int i = 1; i <= 12; i++)
		{
			int[] row = new int[i + 1];
			for (int j = 0; j < i + 1; j++)
			{
				row[j] = CalculateBinomicalCoefficent(i, j);
			}
			binomicalCoefficients[i] = row;
		}
	}

	/// <summary>
	/// n choose k, e.g. 4 choose 2 is 6.
	/// </summary>
	public static int CalculateBinomicalCoefficent(int n, int k)
	{
		int result = 1;
		for (int i = 1; i <= k; i++)
		{
			// After step i, result is (n-k+i) choose i, so each division is exact: for 4 choose 2,
			// 1*3/1=3, then 3*4/2=6.
			result = result * (n - k + i) / i;
		}
		return result;
	}

	public static Vector3 GetBezierPositionForTime(float time, List<Vector3> bezierPoints)
	{
		if (bezierPoints.Count == 0)
		{
			return Vector3.zero;
		}
		if (bezierPoints.Count == 1)
		{
			return bezierPoints[0];
		}
		if (binomicalCoefficients.ContainsKey(bezierPoints.Count - 1))
		{
			Vector3 position = Vector3.zero;
			int[] coefficients = binomicalCoefficients[bezierPoints.Count - 1];
			for (int i = 0; i < bezierPoints.Count; i++)
			{
				position += Mathf.Pow(1f - time, bezierPoints.Count - 1 - i) * Mathf.Pow(time, i) * coefficients[i] * bezierPoints[i];
			}
			return position;
		}
		// More than 13 points, or no InitBezier call yet, leaves no row for the degree and yields
		// the first point.
		return bezierPoints[0];
	}
}
