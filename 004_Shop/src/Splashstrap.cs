using UnityEngine;


/// <summary>
/// Unity component; instances come from scenes or AddComponent, not new.
/// </summary>
public class Splashstrap : MonoBehaviour
{
    public static event System.Action OnGameSceneLoad;

    /// <summary>
    /// The game scene is the one this component starts in, so it is reported as loaded at Start.
    /// </summary>
    private void Start()
    {
        OnGameSceneLoad?.Invoke();
    }
}
