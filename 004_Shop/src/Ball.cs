using System;
using UnityEngine;

[RequireComponent(typeof(BallPhysics))]
public class Ball : MonoBehaviour
{
    /// <summary>
    /// Static events are shared by every ball and keep subscribers referenced until they
    /// unsubscribe.
    /// </summary>
    public static event Action OnShot;
    public static event Action<bool> OnTrailChanged;
    public event Action<Stage> OnBallOnNewStage;
    /// <summary>
    /// A ball that leaves its stage without coming to rest. Every flight here ends in a stop,
    /// which the bonus stage already counts through OnBallStopped, so a stop off the stage does
    /// not raise this as well (it would count the one shot twice).
    /// </summary>
    public event Action OnBallMissStage;
    public static event Action OnEggCaught;
    public static event Action OnBallFinished;
    /// <summary>
    /// The ball is the root of the skin it wears, always a shop skin, never a custom one.
    /// </summary>
    public Ball SkinRoot => this;
    public Ball RootSkin => this;
    public bool IsCustomSkin => false;

    /// <summary>
    /// The ball's own stop event lives on its BallPhysics; its listeners also hear the ball laid
    /// on its spot (SetInitialPosition), which the stages counting shots do not.
    /// </summary>
    public event Action OnBallStopped
    {
        add { ballPhysics.OnBallStopped += value; onBallStopped += value; }
        remove { ballPhysics.OnBallStopped -= value; onBallStopped -= value; }
    }
    private Action onBallStopped;
    [SerializeField] private Vector3 startEulerAngles;
    [SerializeField] private Transform trailTransform;
    [SerializeField] private int minStagesForFireTrail;

    [SerializeField] private EffectHandler trail;
    [SerializeField] private EffectHandler fireTrail;

    private EffectHandler currentTrail;

    public Transform TrailTransform => trailTransform;
    public EffectHandler CurrentTrail => currentTrail;
    public BallPhysics BallPhysics => ballPhysics;
    public Vector3 Position => transform.position;
    public bool IsNoForceTrajectory { get; private set; }
    public string Id { get; private set; }
    public BezieControll BezieControll => bezieControll != null ? bezieControll : bezieControll = FindObjectOfType<BezieControll>();
    public GameScreen GameScreenInstance => FindObjectOfType<GameScreen>();

    private BallPhysics ballPhysics;
    private BezieControll bezieControll;
    private Stage currentStage;
    private Vector3 startPosition;
    private BezieCurve aimedCurve;

    private void Awake()
    {
        ballPhysics = GetComponent<BallPhysics>();

        currentTrail = trail;
        BezieControll.OnBallDrag += BezieControll_OnBallDrag;
        ballPhysics.OnBallStopped += BallPhysics_OnBallStopped;
    }

    private void OnDestroy()
    {
        BezieControll.OnBallDrag -= BezieControll_OnBallDrag;
        ballPhysics.OnBallStopped -= BallPhysics_OnBallStopped;
    }

    private void BezieControll_OnBallDrag(bool isAvailable, BezieCurve curve)
    {
        aimedCurve = curve;
    }

    private void BallPhysics_OnBallStopped()
    {
        OnBallFinished?.Invoke();
    }

    /// <summary>
    /// Remembers the stage spot and the check id; the ball is set on its spot.
    /// </summary>
    public void Initialize(Vector3 position, Transform stageTransform, string id)
    {
        startPosition = position;
        Id = id;
        transform.position = position;
    }

    public void SetInitialPosition()
    {
        transform.position = startPosition;
        onBallStopped?.Invoke();
    }

    public void AddToCameraTarget()
    {
        CameraFollower.Instance.AddTarget(transform);
    }

    public void SetNoForceTrajectory()
    {
        IsNoForceTrajectory = true;
    }

    public void SetCurrentStage(Stage stage)
    {
        currentStage = stage;
    }

    /// <summary>
    /// True while the ball lies over its stage's ground plane (height ignored).
    /// </summary>
    public bool IsPositionOnStage()
    {
        if (currentStage == null)
            return false;

        var bounds = currentStage.PlaneBounds;
        var position = transform.position;
        return position.x >= bounds.min.x && position.x <= bounds.max.x &&
               position.z >= bounds.min.z && position.z <= bounds.max.z;
    }

    /// <summary>
    /// Kicks along the curve being aimed, facing direction; maxForce caps the ball's speed.
    /// </summary>
    public void AddForceToBall(Vector3 direction, float maxForce)
    {
        if (direction != Vector3.zero)
            transform.rotation = Quaternion.LookRotation(direction);
        ballPhysics.MaxSpeed = maxForce;
        Shot(aimedCurve);
    }

    public void Remove()
    {
        Destroy(gameObject);
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Keeps exactly one trail visible and currentTrail pointing at it, then notifies listeners.
    /// </summary>
    private void ChangeTrail(bool isFireTrail = false)
    {
        if (isFireTrail == true)
        {
            trail.SetVisible(false);
            fireTrail.SetVisible(true);
            currentTrail = fireTrail;
        }
        else
        {
            trail.SetVisible(true);
            fireTrail.SetVisible(false);
            currentTrail = trail;
        }

        OnTrailChanged?.Invoke(isFireTrail);
    }

    public void Shot(BezieCurve curve)
    {
        {
            trailTransform.gameObject.SetActive(true);
            // The push follows the curve.
            ballPhysics.Shot(curve);
            transform.localEulerAngles = startEulerAngles;
            trail.IsEnable = true;
            // Both trails are enabled. Visibility is decided separately by ChangeTrail.
            fireTrail.IsEnable = true;
            OnShot?.Invoke();
        }
    }

    public void SetBallOnNewStage(Stage stage, bool isLastStage)
    {
        OnBallOnNewStage?.Invoke(stage);
    }
}
