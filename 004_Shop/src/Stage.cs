/*
 * Runs one playable stage of a level. In Awake it sets up its enemies and wires its football goals
 * and coins, SetBall takes over the ball, and static events announce a completion by goal, a
 * delayed loss, collected coins or a picked-up game key. The stage moves through the
 * WorldPartState values New (Initial), HalfToComplete (SetBall) and Passed (when the ball reports
 * another stage). isStageEnd is set by End, StageCompleted and Lose, and makes later goals do
 * nothing. CreateGameKey samples a grid of local positions on both sides of the ball spawn and
 * places the key at a random one.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Stage : MonoBehaviour
{
  /// <summary>
  /// These events are static, so one listener hears every stage, and the Stage argument says which
  /// one fired.
  /// </summary>
  public static event Action<Stage> OnStageCompleted;
  public static event Action<Stage> OnStageLose;

  /// <summary>
  /// Carries a coin count, which is 1 per coin when raised from Coin_OnCoinCollected.
  /// </summary>
  public static event Action<int> OnCoinsCollected;
  public static event Action OnGameKeyCollected;
  
  [SerializeField] private bool isForSpecialEventStage;
  
  [SerializeField] private MeshRenderer planeRenderer;
  [SerializeField] private Transform ballPositionTransform;
  [SerializeField] protected List<FootballGoal> footballGoals;
  [SerializeField] private StageType stageType;
  [SerializeField] private StageComplexityType stageComplexityType;
  [SerializeField] private List<Coin> coins;
  [SerializeField] private bool isOverrideStageSettings;
  [SerializeField] private StageSettings stageSettings;
  [SerializeField] protected GameObject _visuals;
  [SerializeField] private Transform speedZoneRight;
  [SerializeField] private string path;
  
  /// <summary>
  /// Marks a stage that has ended by any path. FootballGoals_OnGoal checks it so that a goal after
  /// a win, a loss or End does nothing; Initial clears it.
  /// </summary>
  protected bool isStageEnd;
  private GameKey gameKey;
  
  /// <summary>
  /// Only a Finite stage with an uncollected key reports a key as available.
  /// </summary>
  public bool IsGameKeyAvailable => Type == StageType.Finite && IsKeyOnStage;

  public bool IsKeyOnStage { get; private set; }

  public StageSettings StageSettings
  {
    get
    {
      return stageSettings;
    }
  }

  public float StageProgress { get; protected set; }

  public bool IsForSpecialEventStage
  {
    get
    {
      return isForSpecialEventStage;
    }
  }

  public StageType Type
  {
    get
    {
      return stageType;
    }
    set
    {
      stageType = value;
    }
  }

  /// <summary>
  /// Position of this stage in its level, set by the Generator.
  /// </summary>
  public int StageIndex { get; set; }
  /// <summary>
  /// Coins a stage rewards besides its collected coins, which the level counts as they are
  /// collected (Stage.OnCoinsCollected): none for a plain stage.
  /// </summary>
  public int RewardedCoinsCount { get; private set; }
  public bool IsChallengeStage => this is ChallengeStage;
  public WorldPartState State { get; set; }
  public Ball Ball => currentBall;
  /// <summary>
  /// Null when no StageSettings asset is assigned.
  /// </summary>
  public BezieCurve BezieCurve => stageSettings != null ? stageSettings.bezieCurve : null;
  public Transform SpeedZoneRight => speedZoneRight;
  public string Path => path;
  /// <summary>
  /// Width and length are the x and z sizes of the plane renderer's world-space bounds.
  /// </summary>
  public float width => planeRenderer.bounds.size.x;
  public float length => ZSize;
  public Bounds PlaneBounds => planeRenderer.bounds;
  protected Ball ball => currentBall;
  protected int coinsCount => coins.Count;

  public StageComplexityType StageComplexityType
  {
    get
    {
      return stageComplexityType;
    }
  }

  protected Ball currentBall;
  public Vector3 BallPosition
  {
    get
    {
      return ballPositionTransform.position;
    }
  }
  
  public float ZSize
  {
    get
    {
      return planeRenderer.bounds.size.z;
    }
  }

  protected bool isBallOnThisStage;
  
  // Override
  public virtual void SetBall(Ball ball)
  {
    // The ball is parented to the spawn transform and handed this stage. The subscription added
    // here is removed by OnBallOnNewStage once the ball reports a different stage.
    currentBall = ball;
    State = WorldPartState.HalfToComplete;
    currentBall.transform.SetParent(ballPositionTransform);
    ball.SetCurrentStage(this);
    currentBall.OnBallOnNewStage += OnBallOnNewStage;
  }

  // Override
  protected virtual void OnBallOnNewStage( Stage stage )
  {
    // The ball reporting another stage means it has left this one: the stage stops listening and
    // is marked Passed.
    if (this != stage)
    {
      currentBall.OnBallOnNewStage -= OnBallOnNewStage;
      isBallOnThisStage = false;
      State = WorldPartState.Passed;
    }
    else
    {
      isBallOnThisStage = true;
    }
  }
  
  /// <summary>
  /// Not serialized, so it is null on a new stage, and Awake then gives it a single StandartEnemy.
  /// </summary>
  private List<Enemy> enemies;
  
  // Override
  protected virtual void Awake()
  {
    StageProgress = 0;
    if (enemies == null || enemies.Count == 0)
    {
      enemies = new List<Enemy>();
      enemies.Add(new StandartEnemy());
    }
    else
    {
      // A list that is already filled is replaced, entry by entry, by each entry's Copy().
      var origin = new List<Enemy>(enemies);

      enemies.Clear();
      for (int i = 0; i < origin.Count; ++i)
      {
        enemies.Add(origin[i].Copy());
      }
    }

    if (footballGoals == null)
    {
      // With no goals list the stage logs and returns here, so its goals and coins are not wired.
      Debug.LogError($"Disable colors changing because footballGoals == null; {gameObject.name}");
      return;
    }
    for (int i = 0; i < footballGoals.Count; i++)
    {
      footballGoals[i].OnGoal += FootballGoals_OnGoal;
    }

    if (coins != null)
    {
      for (int i = 0; i < coins.Count; i++)
      {
        coins[i].OnCoinsCollected += Coin_OnCoinCollected;
      }
    }

    if (Type == StageType.Infinite)
    {
      // An Infinite stage takes its enemies from Map.GetClone() when a Map exists, in place of the
      // list built above.
      var map = Map.instance;

      if (map != null)
      {
        enemies = map.GetClone();
      }
    }
  }

  protected void Start()
  {
  }

  protected virtual void OnDestroy()
  {
    // Only the goals are unsubscribed here. Coins are unsubscribed one by one in RemoveCoin, or
    // all together in End.
    if (footballGoals == null)
      return;
    for (int i = 0; i < footballGoals.Count; i++)
    {
      footballGoals[i].OnGoal -= FootballGoals_OnGoal;
    }
  }

  /// <summary>
  /// The level is done with this stage: a pending loss is dropped and its coins stop crediting.
  /// </summary>
  public void End()
  {
    // This drops a Lose still pending from the one-second Invoke in StageLose.
    CancelInvoke("Lose");
    isStageEnd = true;
    if (coins != null)
    {
      foreach (var coin in coins.ToArray())
      {
        if (coin != null)
          coin.OnCoinsCollected -= Coin_OnCoinCollected;
      }
    }
  }

  /// <summary>
  /// A freshly built stage starts as New and not ended.
  /// </summary>
  public void Initial()
  {
    State = WorldPartState.New;
    isStageEnd = false;
  }

  /// <summary>
  /// Editor cheat: collects every coin left on the stage.
  /// </summary>
  public void TestGetCoins()
  {
    if (coins == null)
      return;
    // The loop runs over a snapshot because Coin_OnCoinCollected removes each coin from the list,
    // and changing a List during foreach throws.
    foreach (var coin in coins.ToArray())
    {
      if (coin != null)
        Coin_OnCoinCollected(coin);
    }
  }

  protected bool HasCoin(Coin coin) => coins.Contains(coin);

  /// <summary>
  /// A new level was built: a stage of it learns its place in it.
  /// </summary>
  public void SubscribeOnEvent(List<Stage> stages)
  {
    if (stages != null && stages.Contains(this))
      StageIndex = stages.IndexOf(this);
  }

  /// <summary>
  /// The player jumped: the stage's moving obstacles start moving.
  /// </summary>
  public void ObstacleInvoke()
  {
    // Without includeInactive, obstacles on inactive children are not enabled.
    foreach (var obstacle in GetComponentsInChildren<MovingObstacle>())
      obstacle.enabled = true;
  }

  public void CreateGameKey()
  {
    var availableRegions = new List<Vector3>();

    void AddRegion(List<Vector3> regions, float firstMin, float firstMax, float secondMin, float secondMax)
    {
      // The grid step is a twentieth of the stage length, for example 0.1 when ZSize is 2. Y sits
      // at half the plane material's _WaveHeight only on Infinite stages with visual FX on;
      // otherwise it is 0.
      float step = ZSize / 20f;
      float waveHeight
        = ((Type == StageType.Infinite) && (planeMat != null) && PlayerSettings.VisualFXIsEnabled)
        ? planeMat.GetFloat("_WaveHeight")
        : 0;

      // The Min and Max let the bounds come in either order, which the negative-side call relies
      // on.
      for (float x = Mathf.Min(firstMin, firstMax); x <= Mathf.Max(firstMin, firstMax); x += step)
      {
        for (float z = Mathf.Min(secondMin, secondMax); z <= Mathf.Max(secondMin, secondMax); z += step)
        {
          var position = new Vector3(x, waveHeight / 2f, z);

          regions.Add(position);
        }
      }
    }

    const float minXDistance = 0.34f;
    const float maxXDistance = 0.9f;
    const float minZDistance = 0.02f;
    const float maxZDistance = 0.98f;
    // Bounds are local x and z values around the ball spawn, clamped to 0..1. For a spawn at x 0,
    // z 0: the right side spans x 0.34..0.9 and z 0.02..0.98, giving roughly 6 by 10 points at
    // step 0.1. The left side collapses to x 0, adding about 10 more.
    float positiveMinX = Mathf.Clamp01(ballPositionTransform.localPosition.x + minXDistance);
    float positiveMaxX = Mathf.Clamp01(ballPositionTransform.localPosition.x + maxXDistance);
    float negativeMinX = Mathf.Clamp01(ballPositionTransform.localPosition.x - minXDistance);
    float negativeMaxX = Mathf.Clamp01(ballPositionTransform.localPosition.x - maxXDistance);
    float minZ = Mathf.Clamp01(ballPositionTransform.localPosition.z + minZDistance);
    float maxZ = Mathf.Clamp01(ballPositionTransform.localPosition.z + maxZDistance);

    AddRegion(availableRegions, positiveMinX, positiveMaxX, minZ, maxZ);
    AddRegion(availableRegions, negativeMaxX, negativeMinX, minZ, maxZ);

    // TransformPoint turns the chosen local point into world space, and the key is parented to the
    // stage.
    gameKey = Instantiate(LevelManager.Instance.GameKeyPrefab, transform.TransformPoint(availableRegions[UnityEngine.Random.Range(0, availableRegions.Count - 1)]), Quaternion.identity, transform);
    gameKey.name = "GameKey";
    gameKey.OnGameKeyCollected += GameKey_OnGameKeyCollected;
    
    IsKeyOnStage = true;
  }

  private void GameKey_OnGameKeyCollected()
  {
    // The handler removes itself first, so a key can report its collection at most once through
    // this stage.
    gameKey.OnGameKeyCollected -= GameKey_OnGameKeyCollected;

    var soundManager = SoundManger.Instance;

    if (soundManager != null)
    {
      // The sound plays only when a SoundManger instance exists.
      soundManager.Play(GameSoundType.OpenReward);
    }

    IsKeyOnStage = false;
    OnGameKeyCollected?.Invoke();
  }

  // Override
  protected virtual void Coin_OnCoinCollected(Coin coin)
  {
    // The coin is removed and unsubscribed before it is credited, so the same coin cannot credit
    // twice through this stage.
    RemoveCoin(coin);
    CoinsCollected(1);
  }

  // Override
  protected virtual void FootballGoals_OnGoal(Vector3 position)
  {
    if (isStageEnd)
      return;
    ShowEmojiOnGoal();
    StageCompleted();
  }

  protected void StageCompleted()
  {
    // The stage is deactivated and marked ended before the event, so a listener already sees it
    // finished.
    gameObject.SetActive(false);
    isStageEnd = true;
    OnStageCompleted?.Invoke(this);
  }

  // Override
  protected virtual void StageLose()
  {
    // The loss lands one second later and is called by name, so the method must stay named Lose.
    // End within that second cancels it.
    Invoke("Lose", 1f);
  }

  protected void Lose()
  {
    gameObject.SetActive(false);
    isStageEnd = true;
    OnStageLose?.Invoke(this);
  }
  
  protected void CoinsCollected(int count)
  {
    OnCoinsCollected?.Invoke(count);
  }

  protected void RemoveCoin(Coin coin)
  {
    coins.Remove(coin);
    coin.OnCoinsCollected -= Coin_OnCoinCollected;
  }
  
  public MeshFilter planeMesh;

  public void FILLCOINS_DEBUG()
  {
    // Rebuilds the list from the coins found on active children.
    coins = new List<Coin>( GetComponentsInChildren<Coin>( ) );
  }
  
  public void CHECK_ONCOINS()
  {
    foreach( var coin in coins )
    {
      // Idle coins are shown again and coins still in flight are destroyed.
      if( coin.status == CoinStatus.idle )
      {
        coin.gameObject.SetActive( true );
      }
      else if( coin.status == CoinStatus.fly )
      {
        Destroy( coin.gameObject );
      }
    }
  }

  public Material planeMat;

  private void ShowEmojiOnGoal()
  {
    EmojiManager.instance.ShowEmojiOnGoal( currentBall.Position );
  }
  private void ShowEmojiOnNewStage()
  {
    // Range(0, 2) with ints returns 0 or 1, so each emoji call shows about half the time.
    if( UnityEngine.Random.Range( 0,2 ) > 0)
    {
      return;
    }
      // Placed at a fixed world point: x 0.5, height 8, z equal to the stage length.
      EmojiManager.instance.ShowEmoji( new Vector3( 0.5f, 8f, ZSize ) );
  }

  protected void ShowEmojiOnTarget()
  {
    if( UnityEngine.Random.Range( 0,2 ) > 0)
    {
      return;
    }
    EmojiManager.instance.ShowEmoji( currentBall.Position );
  }
}
