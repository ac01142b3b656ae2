/*
 * Builds a shot curve from a screen drag. On each drag event it puts startBezieCurve's Position1
 * on the ball and places Position3 from the drag vector relative to the current curve's stable
 * point. It then sets Position2 beside Position3 using the x2Angle curve. OnBallDrag reports each
 * update, and OnShot fires on release unless the curve is almost straight. Level events supply the
 * ball, the first stage's ball spot, and for each stage which BezieCurve component is enabled and
 * current and where its stable point sits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class BezieControll : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public static event Action<bool, BezieCurve> OnShot;
    public static event Action<bool, BezieCurve> OnBallDrag;

    [SerializeField] private BezieCurve bezieCurve;
    [SerializeField] private BezieCurve bonusLevelBezieCurve;
    [SerializeField] private BezieCurve usualSequenceChallengeCurve;

    [SerializeField] private float maxXOffset;
    [SerializeField] private float maxYOffset;

    [SerializeField] private float minOffset;
    [SerializeField] private Transform ballTransform;

    [Header("Addictions")]
    [SerializeField] private PointCoordinateAddiction x2;
    [SerializeField] private PointCoordinateAddiction z2;
    [SerializeField] private PointCoordinateAddiction x3;
    [SerializeField] private PointCoordinateAddiction z3;

    [Header("Angle Addictions")]
    [SerializeField] private PointCoordinateAddiction x2Angle;
    [SerializeField] private PointCoordinateAddiction z2Angle;
    [SerializeField] private PointCoordinateAddiction x3Angle;
    [SerializeField] private PointCoordinateAddiction z3Angle;

    private Vector3 ballPosition;

    private BezieCurve currentBezieCurve;
    private Vector2 beginDragPoint;

    /// <summary>
    /// Set to the same curve as currentBezieCurve whenever TryChangeBezieCurve picks one.
    /// </summary>
    private BezieCurve startBezieCurve;

    private bool isDragStarted = false;

    private Vector2 resolution;
    /// <summary>
    /// Null until the first stage arrives, then fixed for the rest of this object's life.
    /// </summary>
    private Vector3? stablePointOffset;

    /// <summary>
    /// How hard the current drag pulls, 0 at the centre of the screen.
    /// </summary>
    public float Intensity { get; private set; }

    private void Awake()
    {
        resolution = new Vector2(Screen.width, Screen.height);
        LevelManager.OnLevelCreated += LevelManager_OnLevelCreated;
        Level.OnNextStageReady += LevelOnNextStageReady;
        Level.OnBallCreated += Level_OnBallCreated;
    }

    private void OnDestroy()
    {
        LevelManager.OnLevelCreated -= LevelManager_OnLevelCreated;
        Level.OnNextStageReady -= LevelOnNextStageReady;
        Level.OnBallCreated -= Level_OnBallCreated;
    }

    private void Level_OnBallCreated(Ball ball)
    {
        ballTransform = ball.transform;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isDragStarted)
        {
            return;
        }

        startBezieCurve.Position1.position = ballTransform.position;

        // Drag vector in pixels from where the drag began.
        Vector2 currentPoint = eventData.position - beginDragPoint;

        // Half the screen is subtracted from the drag vector. On a 1080 px wide screen a 540 px
        // move right gives 0, and no move gives -0.5.
        float xOffset = (currentPoint.x - resolution.x / 2f) / resolution.x;
        float yOffset = (currentPoint.y - resolution.y / 2f) / resolution.y;

        float currentCoefficient = xOffset / maxXOffset;

        currentCoefficient = Mathf.Abs(currentCoefficient);
        // Intensity keeps this raw value, taken before the nudge below.
        Intensity = currentCoefficient;

        if (Mathf.Abs(xOffset) <= 0.01f)
        {
            // Near zero the coefficient moves a tenth of the way to 0.5, so 0 becomes 0.05.
            currentCoefficient = Mathf.Lerp(currentCoefficient, 0.5f, 0.1f);
        }

        float x2 = currentBezieCurve.StartPosition.x + (currentPoint.x - resolution.x / 2f) / resolution.x * maxXOffset;
        float y2 = currentBezieCurve.StablePosition1.position.y + yOffset * maxYOffset;

        // Keeps Position3 at least minOffset from the stable point in x. With stable x 0,
        // minOffset 10 and x2 3, x2 becomes 10; an exact match has sign 0 and stays put.
        if (Mathf.Abs(x2 - currentBezieCurve.StablePosition1.position.x) < minOffset)
        {
            int x2XSign = Math.Sign(x2 - currentBezieCurve.StablePosition1.position.x);
            x2 = currentBezieCurve.StablePosition1.position.x + x2XSign * minOffset;
        }

        // Compares against Position3 from the previous event, because it is read before being
        // overwritten below.
        float curveSignX = Mathf.Sign(x2 - startBezieCurve.Position3.position.x);

        if (currentBezieCurve.GetType() == typeof(UsualSequenceChallengeCurve))
        {
            startBezieCurve.Position2.position = new Vector3(x2 + x2Angle.GetOffsetByForce(currentCoefficient) * curveSignX, y2 + currentCoefficient * 80, currentBezieCurve.StablePosition1.position.z - 100);
        }
        else
        {
            startBezieCurve.Position2.position = new Vector3(x2 + x2Angle.GetOffsetByForce(currentCoefficient) * curveSignX, y2 + currentCoefficient * 80, currentBezieCurve.StablePosition1.position.z - 100);
        }

        // Position3 is the raw aim point. Position2 differs from it by the angle offset in x and
        // by coefficient times 80 in y, and both sit 100 units short of the stable point in z.
        startBezieCurve.Position3.position = new Vector3(x2, y2, currentBezieCurve.StablePosition1.position.z - 100);

        OnBallDrag(true, startBezieCurve);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragStarted = true;
        beginDragPoint = eventData.position;
        startBezieCurve.Position1.position = ballTransform.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        startBezieCurve.Position1.position = ballTransform.position;
        isDragStarted = false;

        // A release with Position2 within 0.3 of Position3 in y and within 0.3 of the ball in x
        // counts as no shot.
        if (Mathf.Abs(startBezieCurve.Position3.position.y - startBezieCurve.Position2.position.y) < 0.3f && Mathf.Abs(startBezieCurve.Position2.position.x - startBezieCurve.Position1.position.x) < 0.3f)
        {
            return;
        }

        OnShot(true, startBezieCurve);
    }

    private void OnDrawGizmos()
    {
        if (isDragStarted)
        {
            var position = ballTransform.position + new Vector3(startBezieCurve.Position2.position.x - ballPosition.x, startBezieCurve.Position2.position.y, startBezieCurve.Position2.position.z - (ballPosition.z + 0f));

            Gizmos.DrawSphere(position, 15f);
        }
    }

    private void LevelManager_OnLevelCreated(List<Stage> stages)
    {
        // Needs at least one stage. Only the first stage's ball spot is kept, and only the gizmo
        // uses it.
        ballPosition = stages[0].BallPosition;
    }

    private void LevelOnNextStageReady(Stage stage)
    {
        // The curve is picked first, so the stable point that gets moved belongs to the new curve.
        TryChangeBezieCurve(stage);
        KeepStablePointAtStage(stage);
    }

    /// <summary>
    /// The curve's stable point keeps the place it has beside the first stage's ball spot, so a
    /// drag aims alike on every stage.
    /// </summary>
    private void KeepStablePointAtStage(Stage stage)
    {
        if (stage == null || currentBezieCurve == null || currentBezieCurve.StablePosition1 == null)
            return;

        // Measured once. With the stable point at (0,50,300) and the first ball spot at (0,0,100),
        // the offset is (0,50,200), so a later spot at (20,0,500) puts the stable point at
        // (20,50,700).
        if (stablePointOffset == null)
            stablePointOffset = currentBezieCurve.StablePosition1.position - stage.BallPosition;
        currentBezieCurve.StablePosition1.position = stage.BallPosition + stablePointOffset.Value;
    }

    private void TryChangeBezieCurve(Stage stage)
    {
        if (stage is BonusStage)
        {
            // Only components whose exact type is BonusLevelBezieCurve stay enabled. The
            // serialized bonus curve, not the component found, becomes current.
            var bezieCurves = transform.GetComponents<BezieCurve>();

            foreach (var curve in bezieCurves)
            {
                Debug.Log(curve);

                if (curve.GetType() == typeof(BonusLevelBezieCurve))
                {
                    currentBezieCurve = bonusLevelBezieCurve;
                    startBezieCurve = currentBezieCurve;
                    curve.enabled = true;
                }
                else
                {
                    curve.enabled = false;
                }
            }
        }
        else
        {
            var bezieCurves = transform.GetComponents<BezieCurve>();
            // A usual-sequence challenge has its own curve.
            var curveType = stage is UsualSequenceChallenge ? typeof(UsualSequenceChallengeCurve) : typeof(UsualBezieCurve);

            foreach (var curve in bezieCurves)
            {
                // If no component has the wanted type, all are disabled and the previous curve
                // stays current.
                if (curve.GetType() == curveType)
                {
                    currentBezieCurve = stage is UsualSequenceChallenge ? usualSequenceChallengeCurve : bezieCurve;
                    startBezieCurve = currentBezieCurve;
                    curve.enabled = true;
                }
                else
                {
                    curve.enabled = false;
                }
            }
        }
    }
}
