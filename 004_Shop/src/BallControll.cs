/*
 * Turns a drag into an aim line and then a ball flight on the XZ plane. OnBeginDrag fixes
 * beginPosition 19 units ahead of movingTransform. Each OnDrag either nudges angleCoefficient,
 * when the scaled horizontal move is about zero, or shifts endPosition along x and moves the
 * points transforms into a preview line. OnEndDrag resets currentTime, and Update then moves
 * movingTransform in two phases: a quadratic Bezier away from beginPosition, then a straight run
 * from beginPosition to endPosition. PointCoordinateAddiction scales an AnimationCurve sample by a
 * maximum offset.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BallControll : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public int count;
    /// <summary>
    /// Aim factor that DrawLineFromCurveZX maps to degrees. OnDrag leaves it alone below 0.5, and
    /// otherwise caps it at 0.6 on rightward steps and at 0.82 on leftward ones.
    /// </summary>
    public float angleCoefficient;
    public AnimationCurve aimCurve;
    public float maxValue;
    public Transform movingTransform;

    private Vector2 beginPoint;
    private AnimationCurve curve;
    private Vector2 resolutionCoefficient;
    /// <summary>
    /// True from drag release until Update finishes the flight, when currentTime passes 2.
    /// </summary>
    private bool isDragEnded;
    /// <summary>
    /// Only its x changes, by accumulation in OnDrag. OnBeginDrag does not reset it, so offsets add
    /// up across drags.
    /// </summary>
    private Vector3 endPosition;
    private Vector3 beginPosition;
    /// <summary>
    /// Flight progress: 0 to 1 is the Bezier phase and 1 to 2 the straight phase.
    /// </summary>
    private float currentTime;

    public Transform[] points;
    public Transform[] squarePoints;

    private void Awake()
    {
        // Ratios to a 1600 by 840 reference. Only x (height over 1600) is read, and since it is
        // positive it never changes the sign of what it divides.
        resolutionCoefficient = new Vector2(Screen.height / 1600f, Screen.width / 840f);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Horizontal drag scaled by distance from z 10. With beginPosition.z at 70 the factor is
        // 1, so a delta.x of 5 moves 5 units; at z 10 the result is always 0.
        var endPositionX = (beginPosition.z - 10f) / 60f * eventData.delta.x;

        bool isNonPositiveX = endPositionX <= .0001f;
        bool isNonNegativeX = endPositionX >= -.0001f;

        // Both flags hold only when the scaled move is within 0.0001 of zero, for example on a
        // purely vertical drag; the drag then steers the angle instead of the end point.
        if (isNonPositiveX && isNonNegativeX)
        {
            if (angleCoefficient < 0.5f)
            {
                return;
            }

            // Just the sign of delta.x; a zero delta counts as leftward.
            bool isRightDirection = eventData.delta.x / resolutionCoefficient.x > 0;

            if (isRightDirection)
            {
                // Lerp by 0.3 moves 0.3 of the 0.004 step, so each event lowers the value by
                // 0.0012, for example 0.7 to 0.6988. A value between 0.5 and 0.6 is lifted to 0.6.
                angleCoefficient = Mathf.Lerp(angleCoefficient, angleCoefficient - 0.004f, 0.3f);
                if (angleCoefficient < 0.6f)
                {
                    angleCoefficient = 0.6f;
                }
            }
            else
            {
                // Same step upward: 0.7 becomes 0.7012, capped at 0.82.
                angleCoefficient = Mathf.Lerp(angleCoefficient, angleCoefficient + 0.004f, 0.3f);
                if (angleCoefficient > 0.82f)
                {
                    angleCoefficient = 0.82f;
                }
            }
        }
        else
        {
            var maxOffset = 1500f;
            var minOffset = 25f;

            var currentBeginDiffY = Mathf.Abs(beginPosition.z - 10f);
            endPosition += new Vector3(endPositionX, 0, 0);
            Vector3 newEndPosition = endPosition - new Vector3(0f, 0, 0f);

            if (currentBeginDiffY < minOffset)
            {
                currentBeginDiffY = minOffset;
            }
            else if (currentBeginDiffY > maxOffset)
            {
                currentBeginDiffY = maxOffset;
            }

            float coefficientOffset = currentBeginDiffY / maxValue;
            var currentNewDiffY = Mathf.Abs(newEndPosition.z - 950f);
            coefficientOffset += currentNewDiffY / maxValue / 50;

            // The preview reads the shifted endPosition, and points.Length doubles as the sample
            // count.
            DrawLineFromCurveZX(aimCurve, beginPosition, endPosition, points.Length);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragEnded = false;

        beginPosition = movingTransform.position + new Vector3(0, 0, 19);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragEnded = true;
        // Resetting to 0 starts the flight in Update.
        currentTime = 0;
    }

    private void Update()
    {
        if (isDragEnded)
        {
            var newPoint = movingTransform.position + new Vector3(0, 0, 3);

            if (currentTime < 1)
            {
                // Control points scale with beginPosition.z. At z 224 the first sits at z 100 and
                // the second 85 further on, shifted in x by minus (224 - 900) / 24, which is
                // +28.17.
                var controllPosLength = (beginPosition.z - 10) / 2.14f;
                var controllPostion = new Vector3(beginPosition.x, 0, controllPosLength);
                var controllPostion2 = new Vector3(beginPosition.x - (beginPosition.z - 900) / 24, 0, controllPosLength + 85);

                // Two nested lerps give a quadratic Bezier from beginPosition, pulled toward the
                // first control point, ending at the second.
                Vector3 lerpPosition = Vector3.Lerp(beginPosition, controllPostion, currentTime);
                Vector3 lerpPosition2 = Vector3.Lerp(controllPostion, controllPostion2, currentTime);
                newPoint = Vector3.Lerp(lerpPosition, lerpPosition2, currentTime);

                // At 3 per second this phase lasts about a third of a second.
                currentTime += Time.deltaTime * 3f;
            }
            else
            {
                // The second phase lerps by currentTime - 1, about 0.4 s at 2.5 per second.
                newPoint = Vector3.Lerp(beginPosition, endPosition, currentTime - 1);
                currentTime += Time.deltaTime * 2.5f;
            }

            // Past 2 the flight stops, but this frame's position is still applied below.
            if (currentTime > 2f)
            {
                isDragEnded = false;
            }

            // Keeps the ball on the ground plane.
            newPoint.y = 0;
            movingTransform.position = newPoint;
        }
    }

    /// <summary>
    /// Calculates line from animation curve addidng XZ position.
    /// </summary>
    public void DrawLineFromCurveZX(AnimationCurve animationCurve, Vector3 beginPosition, Vector3 endPosition, int iterationsCount)
    {
        // Called with points.Length, so samples 0 to n-1 fill the points array. The extra pass at
        // i == n places the last point 10 units ahead of beginPosition and returns.
        float step = 1f / iterationsCount;

        for (int i = 0; i <= iterationsCount; i++)
        {
            float time = step * i;

            float k = (beginPosition.z - endPosition.z) / (beginPosition.x - endPosition.x);
            float b = (beginPosition.z * endPosition.x - endPosition.z * beginPosition.x) / (endPosition.x - beginPosition.x);

            // 0.7 maps to 45 degrees, with 36 degrees per unit on either side: 0.6 gives 41.4 and
            // 0.82 gives 49.32.
            float angle = angleCoefficient < 0.7f ? 45 - (0.7f - angleCoefficient) * 36f : 45 + (angleCoefficient - 0.7f) * 36f;
            // Sample i uses time 1 - i/n, so points[0] is time 1 and later points approach time 0.
            Vector2 pointPosition = GetXZPositionForAnimCurve(k, b, beginPosition.z, angle, Mathf.Lerp(0.1f, 1f, (Mathf.Sin(i * 3f + Time.time * 6f) + 1) / 2f), 1 - time, animationCurve);

            if (i == points.Length)
            {
                points[i - 1].position = beginPosition + new Vector3(0, 0, 10f);
                return;
            }

            points[i].position = new Vector3(pointPosition.x, 0, pointPosition.y);
        }
    }

    private Vector2 GetXZPositionForAnimCurve(float k, float b, float zPosition, float angle, float scale, float time, AnimationCurve animationCurve)
    {
        float currentAccelerationValue;

        // Odd about time 0.5. At time 1, atan(-1.25) times 28 is about -25.1; at time 0 it is
        // about +25.1, and at 0.5 it is zero. The result is then scaled by a factor taken from the
        // endPosition and beginPosition fields, not the parameters.
        if (time > 0.5f)
        {
            currentAccelerationValue = Mathf.Atan(-Mathf.Pow(time - 0.5f, 2) * 5) * 28f * ((endPosition.z - 150f + (maxValue / 5f) * ((beginPosition.z - 20) / 100)) / (maxValue / 5));
        }
        else
        {
            currentAccelerationValue = Mathf.Atan(Mathf.Pow(0.5f - time, 2) * 5) * 28f * ((endPosition.z - 150f + (maxValue / 5f) * ((beginPosition.z - 20) / 100)) / (maxValue / 5));
        }

        // A curve value of 0.5 adds nothing, 0 gives +1 and 1 gives -1, each times 6.15 units in
        // x.
        float curveOffsetValue = -(animationCurve.Evaluate(time) - 0.5f) * 2f;

        // z runs from zPosition at time 0 to zPosition minus (endPosition.z - 35) at time 1. The x
        // term is mirrored by the sign of beginPosition.z - endPosition.z.
        Vector2 pointPosition = new Vector2(Mathf.Sign(beginPosition.z - endPosition.z) * (endPosition.x + Mathf.Cos((angle - 10) * Mathf.Deg2Rad) * (30f - (endPosition.z * 300f / maxValue))) + curveOffsetValue * 6.15f + currentAccelerationValue, zPosition - (endPosition.z - 35) * time);

        // points[0] is the first sample's (time 1), the far end of the line.
        if (time == 1f)
            points[0].position = new Vector3(pointPosition.x, 0, pointPosition.y);

        return pointPosition;
    }


    private void OnDrawGizmos()
    {
        Gizmos.DrawSphere(movingTransform.position, 3f);

        var moveTansPosition = movingTransform.position;

        Gizmos.DrawWireSphere(new Vector3(moveTansPosition.x + 0, moveTansPosition.y, moveTansPosition.z + 20f), 20f);
    }
}

[System.Serializable]
class PointCoordinateAddiction
{
    [SerializeField]
    private float maxOffset;
    [SerializeField] private AnimationCurve curve;

    /// <summary>
    /// Maximum offset times the curve sample: a sample of 0.5 gives half of maxOffset.
    /// </summary>
    public float GetOffsetByForce(float coefficient)
    {
        return maxOffset * curve.Evaluate(coefficient);
    }
}
