/*
 * Moves a ball along a scripted quadratic Bezier path each physics step, using MovePosition rather
 * than physics forces. Shot places the ball, and StartMoveOnCurve measures the path, derives speed
 * and flight time, and installs CurveBezieUpdate as the delegate that FixedUpdate runs. When the
 * normalised time reaches 1, the update calls Stop, which zeroes velocity, marks the ball Stopped
 * and raises OnBallStopped. Hits on colliders tagged ExitBonusLevel go out through a static event
 * shared by all instances.
 */
using System;
using UnityEngine;

public class BallPhysics : MonoBehaviour
{
    public static event Action<Collider> OnBallCollided;
    
    public event Action OnBallStopped;
    
    public BallState CurrentBallState
    {
        get => currentBallState;
        private set => currentBallState = value;
    }
    public Vector3 Velocity => mainRigidbody.velocity;
    public Rigidbody MainRigidbody => mainRigidbody;
    /// <summary>
    /// Upper bound of the flight speed; 0 leaves it free.
    /// </summary>
    public float MaxSpeed { get; set; }

    [SerializeField] private Rigidbody mainRigidbody;
    [SerializeField] private SphereCollider sphereCollider;
    [SerializeField] private Vector3 startBallOffset;

    [Header("Settings")]
    [SerializeField] private float speed;
    [SerializeField] private float speedCoefficient;

    [Header("AnimationCurve")]
    [SerializeField] private AnimationCurve movingAnimationCurve;
    [SerializeField] private int bezieLayer;

    [SerializeField] private AnimationCurve yOffsetCurve;

    [Header("Additional")] 
    [SerializeField] private float yRotationCoefficient;
    [SerializeField] private float minXRotationCoefficient;
    [SerializeField] private float maxXRotationCoefficient;

    /// <summary>
    /// Elapsed and total flight time; their ratio is the curve parameter t, and the flight ends
    /// when it reaches 1.
    /// </summary>
    private float currentTime = 0f;
    private float neededTime = 0f;

    private Action customPhysicsUpdate;
    private BezieCurveInfo currentBezieCurveInfo = new BezieCurveInfo();

    private Vector3 currentSpeed;

    private BallState currentBallState;

    private Vector3 startBezieBallPosition;

    private bool isBallStopped = false;

    private void Awake()
    {
    }
    
    private void FixedUpdate()
    {
        customPhysicsUpdate?.Invoke();
    }

    /// <summary>
    /// Quadratic Bezier by two lerps and a lerp between them; at t=0.5 with p0=(0,0,0), p1=(0,2,0),
    /// p2=(2,0,0) the lerps give (0,1,0) and (1,1,0), so it returns (0.5,1,0).
    /// </summary>
    private Vector3 GetPositionByTime(Vector3 p0, Vector3 p1, Vector3 p2, float time)
    {
        Vector3 lerp1 = Vector3.Lerp(p0, p1, time);
        Vector3 lerp2 = Vector3.Lerp(p1, p2, time);

        return Vector3.Lerp(lerp1, lerp2, time);
    }

    /// <summary>
    /// Approximates arc length by summing straight chords between samples timeStep apart; a smaller
    /// step comes closer to the true length.
    /// </summary>
    private float CalculateDistance(Vector3 p0, Vector3 p1, Vector3 p2, float timeStep)
    {
        float distance = 0;

        for (float t = 0; t < 1f; t += timeStep)
        {
            var chordStart = GetPositionByTime(p0, p1, p2, t);
            var chordEnd = GetPositionByTime(p0, p1, p2, t + timeStep);

            distance += Vector3.Distance(chordStart, chordEnd);
        }

        return distance;
    }

    private void StartMoveOnCurve(Vector3 p0, Vector3 p1, Vector3 p2, float yOffset)
    {
        var distance = CalculateDistance(p0, p1, p2, 0.05f) * bezieLayer;
        
        speed = distance * speedCoefficient;
        if (MaxSpeed > 0f)
            speed = Mathf.Min(speed, MaxSpeed);
        
        // Without the cap, neededTime is 1/speedCoefficient whatever the length: distance 10 and
        // coefficient 0.5 give speed 5 and time 2; with MaxSpeed 3 the speed drops to 3 and the
        // time grows to about 3.33.
        neededTime = distance / speed;

        currentTime = 0;

        customPhysicsUpdate = CurveBezieUpdate;
        sphereCollider.enabled = true;

        currentBezieCurveInfo.firstPoint = p0;
        currentBezieCurveInfo.secondPoint = p1;
        currentBezieCurveInfo.thirdPoint = p2;

        currentBezieCurveInfo.yOffset = yOffset;

        // Vector from back shot point to first point on bezier curve
        var upPressVector = p1 - p0;
        upPressVector.y = 0;
        // Horizontal shot direction scaled by the clamped coefficient; its z and x become tilt
        // angles in degrees about the X and Z axes.
        upPressVector *= Mathf.Clamp(yRotationCoefficient, minXRotationCoefficient, maxXRotationCoefficient);
        
        // return to look on direction
        transform.localRotation = Quaternion.Euler(new Vector3(upPressVector.z, 0, -upPressVector.x));
    }

    private void CurveBezieUpdate()
    {
        var t = currentTime / neededTime;
        // The sideways z offset is multiplied by t(1-t), so it is zero at both ends and largest
        // mid-flight, with a factor of 0.25 at t=0.5.
        var offsetCurve = yOffsetCurve.Evaluate(t) * t * (1f - t) * currentBezieCurveInfo.yOffset;

        // The end control point extends the p0-to-p1 direction to 5/3 of its length; p0=(0,0,0)
        // and p1=(0,0,3) give (0,0,5) plus the offset.
        var c1 = currentBezieCurveInfo.firstPoint + (5f / 3f) * (currentBezieCurveInfo.secondPoint - currentBezieCurveInfo.firstPoint) + new Vector3(0, 0, offsetCurve);
        
        var result = GetPositionByTime(currentBezieCurveInfo.firstPoint, currentBezieCurveInfo.secondPoint, c1, currentTime / neededTime);

        // Checked before MovePosition, so the step that reaches t=1 ends the flight without a
        // final move.
        if (currentTime / neededTime >= 1f)
        {
            customPhysicsUpdate = null;
            Stop();
            return;
        }

        mainRigidbody.MovePosition(result);

        // Time advances by the moving curve's value at the current t and by speed, so that curve
        // shapes the pace along the path.
        currentTime += Time.fixedDeltaTime * movingAnimationCurve.Evaluate(currentTime / neededTime) * speed;
    }

    public void Shot(BezieCurve curve)
    {
        startBezieBallPosition = curve.FirstPoint.position;
        transform.position = curve.FirstPoint.position + startBallOffset;

        var backPoint = curve.BackPoint.position;
        StartMoveOnCurve(backPoint, curve.FirstPoint.position, curve.SecondPoint.position, curve.Offset);

        isBallStopped = false;
        CurrentBallState = BallState.Flying;
    }

    /// <summary>
    /// The ball comes to rest where it is and OnBallStopped is raised.
    /// </summary>
    public void Stop()
    {
        customPhysicsUpdate = null;
        if (mainRigidbody != null)
            mainRigidbody.velocity = Vector3.zero;
        isBallStopped = true;
        CurrentBallState = BallState.Stopped;
        OnBallStopped?.Invoke();
    }

    public void SetBallOnNewStage(Stage stage)
    {
        if (stage.BezieCurve)
            transform.position = stage.BezieCurve.FirstPoint.position + startBallOffset;
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.collider.CompareTag("ExitBonusLevel"))
            OnBallCollided?.Invoke(other.collider);
    }

    private class BezieCurveInfo
    {
        public Vector3 firstPoint;
        public Vector3 secondPoint;
        public Vector3 thirdPoint;

        public float yOffset;
    }
}
