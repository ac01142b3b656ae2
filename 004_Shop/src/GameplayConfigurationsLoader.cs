using UnityEngine;

/// <summary>
/// Loads the gameplay settings (Resources/GameplayConfigurations); null when not shipped.
/// </summary>
public class GameplayConfigurationsLoader
{
    private GameplayConfigurations configurations;

    public GameplayConfigurations Configurations
    {
        get
        {
            if (configurations == null)
            {
                configurations = Resources.Load<GameplayConfigurations>("GameplayConfigurations");
            }
            return configurations;
        }
    }
}
