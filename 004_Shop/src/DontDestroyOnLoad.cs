using UnityEngine;

/// <summary>
/// Script for prevent object from destroying
/// when it contains in scene
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour
{
    private void Awake()
    {
        // Marks the whole GameObject, not just this component, to survive scene loads.
        DontDestroyOnLoad(gameObject);
    }

} // end of class DontDestroyOnLoad
