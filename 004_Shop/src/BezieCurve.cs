using UnityEngine;

/// <summary>
/// The three points of a kick curve: Position1 is the ball spot, Position2 the control point and
/// Position3 the end point; dragging (BezieControll) moves the last two. Callers name the points in
/// several ways, so the aliases below all read the same three transforms.
/// </summary>
public class BezieCurve : MonoBehaviour
{
    [SerializeField] private Transform position1;
    [SerializeField] private Transform position2;
    [SerializeField] private Transform position3;
    [SerializeField] private Transform stablePosition1;
    [SerializeField] private Transform lastBounce;
    [SerializeField] private float offset;

    public Transform Position1 => position1;
    public Transform Position2 => position2;
    public Transform Position3 => position3;
    public Transform StablePosition1 => stablePosition1;
    public Vector3 StartPosition => position1.position;

    public Transform StartPoint => position1;
    public Transform ControlPoint => position2;
    public Transform EndPoint => position3;

    /// <summary>
    /// The kick (BallPhysics) flies from BackPoint, the ball spot, through FirstPoint, the
    /// control point, and on to 2/3 of that distance beyond it.
    /// </summary>
    public Transform BackPoint => position1;
    public Transform FirstPoint => position2;
    public Transform SecondPoint => position3;

    public Transform firstCurvePoint => position1;
    public Transform lastCurvePoint => position3;
    public Transform LastBounce => lastBounce != null ? lastBounce : position3;

    public float Offset => offset;
    /// <summary>
    /// Dragging places the end point (index 2); this curve never bounces.
    /// </summary>
    public int SelectedPointIndex { get; set; } = 2;
    public int Bounce { get; set; }
}
