using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resources sub-folders holding each platform's stage prefabs.
/// </summary>
public static class BuildPlatformTools
{
    public const string PREFAB_PATH = "{0}/";

    public static IEnumerable<string> GetAllPlatforms()
    {
        return new[] { "Android", "iOS" };
    }
}

public static class FoldersNaming
{
    public const string BASE_PREFABS = "Assets/Resources/";
}

/// <summary>
/// Coloured log lines of the generator.
/// </summary>
public static class LogUtils
{
    public static readonly Color SimpleLogColor = Color.white;
    public static readonly Color SpecialLevelColor = Color.yellow;

    public static void LogCustoms(string message, Color? color = null)
    {
        Debug.Log(message);
    }
}

public enum LogKey
{
    LastCompletedLevelNumber,
    LastCompletedLevelType
}

/// <summary>
/// The last value logged under each key.
/// </summary>
public class LogData
{
    public static LogData Instance { get; } = new LogData();

    private readonly Dictionary<LogKey, object> values = new Dictionary<LogKey, object>();

    public object Get(LogKey key) => values.TryGetValue(key, out object value) ? value : null;

    public void Log(LogKey key, object value)
    {
        values[key] = value;
        Debug.Log($"{key}: {value}");
    }
}

/// <summary>
/// Puts a game key on a stage once enough games were played since the last key.
/// </summary>
public class KeyController
{
    private const string GAMES_WITHOUT_KEY = "games_without_key";

    public static KeyController Instance { get; } = new KeyController();

    private bool isKeyPending;

    public void CheckToCreateKey(int minGamesCountForKey)
    {
        int gamesCount = PlayerPrefs.GetInt(GAMES_WITHOUT_KEY, 0) + 1;
        if (gamesCount < minGamesCountForKey)
        {
            PlayerPrefs.SetInt(GAMES_WITHOUT_KEY, gamesCount);
            return;
        }

        PlayerPrefs.SetInt(GAMES_WITHOUT_KEY, 0);
        if (isKeyPending)
            return;

        isKeyPending = true;
        Level.OnNextStageReady += Level_OnNextStageReady;
    }

    private void Level_OnNextStageReady(Stage stage)
    {
        if (stage == null || LevelManager.Instance == null || LevelManager.Instance.GameKeyPrefab == null)
            return;

        Level.OnNextStageReady -= Level_OnNextStageReady;
        isKeyPending = false;
        stage.CreateGameKey();
    }
}

/// <summary>
/// Stretches its object across the screen's width relative to the reference aspect.
/// </summary>
public class Rescaler : MonoBehaviour
{
    [SerializeField] private float referenceAspect = 9f / 16f;

    public void Rescale()
    {
        var aspect = (float)Screen.width / Screen.height;
        var scale = transform.localScale;
        scale.x *= aspect / referenceAspect;
        transform.localScale = scale;
    }
}

/// <summary>
/// A stage's trampoline: knows whether the ball rests on it.
/// </summary>
public class TrampolineChecker : MonoBehaviour
{
    private bool isBallOnTrampoline;

    public bool IsBallOnTrampoline() => isBallOnTrampoline;

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponentInParent<Ball>() != null)
            isBallOnTrampoline = true;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponentInParent<Ball>() != null)
            isBallOnTrampoline = false;
    }
}

/// <summary>
/// The HUD numbers of limited-shot stages: shots left and targets hit. Found, or made, on first
/// use; the bars listen to its events.
/// </summary>
public class DisplaySettingsManager : MonoBehaviour
{
    public static event System.Action<int, int> OnEnergyLimitIndicatorChanged;
    public static event System.Action<int, int> OnAggroCounterChanged;

    private static DisplaySettingsManager instance;

    public static DisplaySettingsManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<DisplaySettingsManager>();
            if (instance == null)
                instance = new GameObject("DisplaySettingsManager").AddComponent<DisplaySettingsManager>();
            return instance;
        }
    }

    public int CoinsForGoal { get; private set; }
    public int ShotsLeft { get; private set; }
    public int TargetsHit { get; private set; }
    public int TargetsCount { get; private set; }

    public void ShowEnergyLimitIndicator(int coinsForGoal, int shotsLeft)
    {
        CoinsForGoal = coinsForGoal;
        ShotsLeft = shotsLeft;
        OnEnergyLimitIndicatorChanged?.Invoke(coinsForGoal, shotsLeft);
    }

    public void ShowImageAggroCounter(int targetsHit, int targetsCount)
    {
        TargetsHit = targetsHit;
        TargetsCount = targetsCount;
        OnAggroCounterChanged?.Invoke(targetsHit, targetsCount);
    }
}

/// <summary>
/// Runs a step every frame while a condition holds, then a final action.
/// </summary>
public class CoroutinePerformer : MonoBehaviour
{
    private static CoroutinePerformer instance;

    private static CoroutinePerformer Instance
    {
        get
        {
            if (instance == null)
                instance = new GameObject("CoroutinePerformer").AddComponent<CoroutinePerformer>();
            return instance;
        }
    }

    public static Coroutine PerformRepeating(System.Func<bool> whileCondition, System.Action step, System.Action onDone)
    {
        return Instance.StartCoroutine(Repeat(whileCondition, step, onDone));
    }

    private static System.Collections.IEnumerator Repeat(System.Func<bool> whileCondition, System.Action step, System.Action onDone)
    {
        while (whileCondition())
        {
            step?.Invoke();
            yield return null;
        }
        onDone?.Invoke();
    }
}

/// <summary>
/// Analytics record of an obstacle hit.
/// </summary>
public class CollisionDataModel
{
    public float Time;
    public string Name;
}

/// <summary>
/// One shared model of each type, made on first request.
/// </summary>
public static class Factory
{
    private static readonly Dictionary<System.Type, object> models = new Dictionary<System.Type, object>();

    public static T CreateOrUpdateModel<T>() where T : new()
    {
        if (!models.TryGetValue(typeof(T), out object model))
        {
            model = new T();
            models[typeof(T)] = model;
        }
        return (T)model;
    }
}
