/*
 * Drives a Rigidbody round a circle about a centre Transform in the XZ plane, keeping its height.
 * Awake measures the starting angle and may snap the body onto the circle. It then starts a
 * looping DOTween that sweeps an angle factor from 0 to 1 over angleDuration, plus an optional
 * tween that grows the radius. FixedUpdate turns the factor and radius into a position and, if
 * asked, a yaw along the radius. A collision can end the loop and turn the body a last quarter
 * turn.
 */
using DG.Tweening;
using UnityEngine;


[RequireComponent(typeof(Rigidbody))]
public class CircularMovement : MonoBehaviour
{
    [SerializeField]
    private Transform center;
    [SerializeField]
    private float radius;
    [SerializeField]
    private bool useDynamicRadius;
    [SerializeField]
    private float maxRadius;
    [SerializeField]
    private float maxRadiusDuration;
    [SerializeField]
    private AnimationCurve maxRadiusCurve;
    [SerializeField]
    private float angleDuration;
    [SerializeField]
    private AnimationCurve angleCurve;
    [SerializeField]
    private bool isNeedRotate;
    [SerializeField]
    private bool useBeginAngle;
    [SerializeField]
    private bool isStopAfterCollision;
    [SerializeField]
    private bool isKinematicAfterCollision;
    [SerializeField]
    private bool useBeginPosition;

    private bool canMove;
    
    private float currentAngleFactor;
    private float currentRadius;
    private Rigidbody movedRigidbody;
    private float angleOffset;
    private float beginAngle;

    /// <summary>
    /// Factor 0.25 with beginAngle 30 gives 120 degrees, about 2.09 radians.
    /// </summary>
    private float CurrentAngle => (360 * currentAngleFactor + beginAngle) * Mathf.Deg2Rad;

    private void Awake()
    {
        var center = this.center.position;


        var beginPosition = transform.position;
        // Angle of the start point round the centre, in degrees; dividing radians by Deg2Rad
        // converts them.
        angleOffset = Mathf.Atan2(beginPosition.z - center.z, beginPosition.x - center.x) / Mathf.Deg2Rad;


        movedRigidbody = GetComponent<Rigidbody>();

        // Without this the orbit starts at angle 0, on the centre's +X side.
        if (useBeginAngle) beginAngle = angleOffset;

        if (useBeginPosition)
        {
            // Keeps the start angle but sets the distance to radius: a body 5 units along +Z of
            // the centre, with radius 3, ends 3 units along +Z.
            var z = GetZOffset(angleOffset * Mathf.Deg2Rad, radius, center);
            var x = GetXOffset(angleOffset * Mathf.Deg2Rad, radius, center);

            movedRigidbody.isKinematic = true;
            movedRigidbody.position = transform.position;
            movedRigidbody.position = new Vector3(x, transform.position.y, z);
        }

        currentRadius = radius;

        if (useDynamicRadius)
        {
            // The radius only grows: a maxRadius below radius keeps it fixed for the whole tween.
            float resultRadius = radius < maxRadius ? maxRadius : radius;
            DOTween.To(() => radius, value => currentRadius = value, resultRadius, maxRadiusDuration)
                .SetEase(maxRadiusCurve);
        }

        // The id and link tie the tween to this object, so a Kill on the GameObject or its
        // destruction stops it.
        DOTween.To(() => currentAngleFactor, value => currentAngleFactor = value, 1, angleDuration)
            .SetLoops(-1)
            .SetEase(angleCurve)
            .SetLink(gameObject)
            .SetId(gameObject);
    }

    private void OnDestroy()
    {
        DOTween.Kill(gameObject);
    }

    void FixedUpdate()
    {
        var center = this.center.position;

        var z = GetZOffset(CurrentAngle, currentRadius, center);
        var x = GetXOffset(CurrentAngle, currentRadius, center);

        var newPosition = new Vector3(x, transform.position.y, z);

        // Skips the write when the object is already within Mathf.Epsilon of the target point.
        if (Mathf.Epsilon < (transform.position - newPosition).magnitude)
        {
            movedRigidbody.position = new Vector3(x, transform.position.y, z);

            if (isNeedRotate)
            {
                // Converts the radians to degrees for a yaw about world up.
                float angle = Mathf.Atan2(z - center.z, x - center.x) * 360 / (2 * Mathf.PI);
                movedRigidbody.MoveRotation(Quaternion.Euler(Vector3.up * angle));
            }
        }
    }

    private float GetZOffset(float angle, float radius, Vector3 center)
    {
        float currentZ = radius * Mathf.Sin(angle);
        return center.z + currentZ;
    }

    private float GetXOffset(float angle, float radius, Vector3 center)
    {
        float currentX = radius * Mathf.Cos(angle);
        return center.x + currentX;
    }

    private void OnCollisionEnter(Collision other)
    {
        if (!isStopAfterCollision)
        {
            return;
        }

        // The orbit's loop stops; each collision tweens the factor a further quarter turn, 90°, over
        // 0.5 s, where it stays.
        DOTween.Kill(gameObject);
        DOTween.To(() => currentAngleFactor, value => currentAngleFactor = value, currentAngleFactor + 0.25f, 0.5f);
        if (isKinematicAfterCollision)
            movedRigidbody.isKinematic = true;
    }
}
