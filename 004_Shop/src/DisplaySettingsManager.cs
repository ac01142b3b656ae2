using UnityEngine;

/// <summary>
/// The HUD numbers of limited-shot stages: shots left and targets hit (nothing shows them). Found,
/// or made, on first use.
/// </summary>
public class DisplaySettingsManager : MonoBehaviour
{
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

    public void ShowEnergyLimitIndicator(int coinsForGoal, int shotsLeft)
    {
    }

    public void ShowImageAggroCounter(int targetsHit, int targetsCount)
    {
    }
}
