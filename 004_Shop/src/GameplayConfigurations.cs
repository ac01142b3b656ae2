using UnityEngine;

/// <summary>
/// Gameplay settings: whether keys drop on the pitch.
/// </summary>
[CreateAssetMenu]
public class GameplayConfigurations : ScriptableObject
{
    public bool IsKeysDroppingAvailable;
}
