using UnityEngine;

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
