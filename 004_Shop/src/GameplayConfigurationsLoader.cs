using UnityEngine;

/// <summary>
/// Loads the gameplay settings (Resources/GameplayConfigurations); null when not shipped.
/// </summary>
public class GameplayConfigurationsLoader
{
    public GameplayConfigurations Configurations => Resources.Load<GameplayConfigurations>("GameplayConfigurations");
}
