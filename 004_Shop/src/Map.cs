/*
 * Builds the world map screen. GenerateMap gets stage instances from MapGenerator, spawns a
 * PlayerAnimation on the stage at nextLevelIndex, puts the ball there, and gives the camera
 * controller the ball position and z bounds taken from the goal platforms. It then raises
 * OnMapCreated after delayForStart seconds. OnDestroy destroys the spawned animation, kills that
 * pending call and raises OnMapDestroyed.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

public class Map : MonoBehaviour
{
    public static event System.Action<Map> OnMapCreated;
    public static event System.Action OnMapDestroyed;
    public static event System.Action<bool> OnBallInNeededPlace;

    [SerializeField]
    private MapGenerator generator;
    [SerializeField]
    private MapBall ball;
    [SerializeField]
    private MapBall nextLevelMapBall;
    [SerializeField]
    private int distanceToFirstLevel;
    [SerializeField]
    private PlayerAnimation playerAnimationPrefab;
    [SerializeField]
    private AnimationInfo ballMoveAnimationInfo;
    [SerializeField]
    private MapCameraController mapCameraController;
    [SerializeField]
    private float maxOffset;
    [SerializeField]
    private float delayForStart = 1.1f;

    private List<MapStage> existedStages;
    private List<Vector3> ballPositions;
    private PlayerAnimation playerAnimation;
    private int goalsCount;
    private int startLevelNumber;
    private int beginStageIndex;
    private bool isAnimationEnded;

    private int currentLevelIndex = -1;

    /// <summary>
    /// Set in Awake, so a second Map replaces the first. OnDestroy clears it only while it still
    /// points at this object.
    /// </summary>
    public static Map instance { get; private set; }

    public static Map GetInstance() => instance;

    /// <summary>
    /// The enemies standing on the map.
    /// </summary>
    public List<Enemy> GetClone() => new List<Enemy>(GetComponentsInChildren<Enemy>());

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// nextLevelIndex indexes the full list MapGenerator returns, which keeps null slots for None
    /// stages, so it must point at a real stage with a TwoGoal. The ball's Start must already have
    /// run, because its SetOnNewStage uses the rigidbody fetched there.
    /// </summary>
    public void GenerateMap(int nextLevelIndex, List<StageType> stageTypes, int startLevelNumber)
    {
        ballPositions = new List<Vector3>();
        this.startLevelNumber = startLevelNumber;
        var stages = generator.GenerateMap(stageTypes, nextLevelIndex, startLevelNumber);
        existedStages = stages;
        playerAnimation = Instantiate(playerAnimationPrefab);
        var mainMapStage = stages[nextLevelIndex];
        playerAnimation.Setup(mainMapStage, nextLevelIndex, startLevelNumber);

        ball.SetOnNewStage(mainMapStage);
        OnBallInNeededPlace?.Invoke(true);

        var minZ = float.MaxValue;
        var maxZ = float.MinValue;
        var goalZOffset = .3f;
        foreach (var stage in stages)
        {
            if (stage == null || stage.TwoGoal == null) continue;

            // Each goal z is jittered by up to 0.3 either way for the bounds only; the platform is
            // not moved. With goals at z 0, 10 and 20 and a maxOffset of 2, the camera range runs
            // from about -2.3..-1.7 up to about 21.7..22.3.
            var mapGoalZOffset = Random.Range(-goalZOffset, goalZOffset);
            var stagePosition = stage.TwoGoal.PlatformTransform.position;
            stagePosition.z += mapGoalZOffset;
            if (stagePosition.z < minZ)
            {
                minZ = stagePosition.z;
            }
            if (stagePosition.z > maxZ)
            {
                maxZ = stagePosition.z;
            }
        }
        // If no stage has a TwoGoal, minZ and maxZ keep their float extremes and the camera gets a
        // reversed range.
        mapCameraController.SetBeginInfo(ball.transform.position, minZ - maxOffset, maxZ + maxOffset);

        // Tagged with this, so DOTween.Kill(this) in OnDestroy cancels the event if the map goes
        // away before the delay ends.
        DOVirtual.DelayedCall(delayForStart, () => OnMapCreated?.Invoke(this)).SetId(this);
    }

    void Start()
    {
        Player.OnHit += Player_OnHit;
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
        // The player animation was instantiated without a parent, so it is not destroyed with the
        // map and is removed here.
        if (playerAnimation != null)
            Destroy(playerAnimation.gameObject);

        OnMapDestroyed?.Invoke();
        Player.OnHit -= Player_OnHit;
        DOTween.Kill(this);
    }

    private void Update()
    {
    }

    private void Player_OnHit()
    {
        currentLevelIndex = 1;
    }

    private void SetOnNewStage(int stageIndex, bool isBallToo = true)
    {
        var stageToSetOn = existedStages[stageIndex];

        if (isBallToo)
        {
            ball.SetOnNewStage(stageToSetOn);
        }
    }

    private void DebugDraw()
    {
        if (ballPositions == null || ballPositions.Count == 0) return;

        var color = Color.white * Random.value;
        var duration = 3f;

        for (int i = 0; i < ballPositions.Count - 1; i++)
        {
            Debug.DrawLine(ballPositions[i], ballPositions[i + 1], color, duration);
        }
    }
}
