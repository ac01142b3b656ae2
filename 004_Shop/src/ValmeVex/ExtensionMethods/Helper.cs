using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValmeVex.ExtensionMethods
{
    /// <summary>
    /// Small helpers shared by the UI animations: delayed start, random values and a bezier path
    /// sampled into points.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Waits delay seconds of scaled time, then runs the action once.
        /// </summary>
        public static IEnumerator DelayForBeginCreator(Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            action?.Invoke();
        }

        public static float RandomValue(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        /// <summary>
        /// Samples the bezier curve of the control points; precision 1 gives 20 segments.
        /// </summary>
        public static List<Vector3> GetPoints(List<Vector3> controlPoints, float precision)
        {
            int segments = Mathf.Max(1, Mathf.RoundToInt(20 * precision));
            var points = new List<Vector3>(segments + 1);
            for (int i = 0; i <= segments; i++)
            {
                points.Add(Bezier(controlPoints, (float)i / segments));
            }
            return points;
        }

        /// <summary>
        /// Position at t (0..1) along the polyline through the points.
        /// </summary>
        public static Vector3 Lerp(List<Vector3> points, float t)
        {
            if (points.Count == 1)
            {
                return points[0];
            }
            float scaled = Mathf.Clamp01(t) * (points.Count - 1);
            int index = Mathf.Min(Mathf.FloorToInt(scaled), points.Count - 2);
            return Vector3.Lerp(points[index], points[index + 1], scaled - index);
        }

        private static Vector3 Bezier(List<Vector3> controlPoints, float t)
        {
            var temp = new List<Vector3>(controlPoints);
            for (int level = temp.Count - 1; level > 0; level--)
            {
                for (int i = 0; i < level; i++)
                {
                    temp[i] = Vector3.Lerp(temp[i], temp[i + 1], t);
                }
            }
            return temp[0];
        }

        /// <summary>
        /// Re-parents the transform and keeps the local scale it had before.
        /// </summary>
        public static void SetParentWithOriginalScale(this Transform transform, Transform parent)
        {
            var scale = transform.localScale;
            transform.SetParent(parent, true);
            transform.localScale = scale;
        }
    }
}
