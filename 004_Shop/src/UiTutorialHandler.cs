using UnityEngine;

public static class Tutorial
{
    public enum TutorialType
    {
        None,
        Shot
    }
}

/// <summary>
/// Holds the tutorial the player is in; None outside tutorials.
/// </summary>
public class UiTutorialHandler : MonoBehaviour
{
    public static UiTutorialHandler Instance { get; private set; }

    public Tutorial.TutorialType CurrentTutor { get; set; }

    private void Awake()
    {
        Instance = this;
    }
}
