using UnityEngine;

/// <summary>
/// A MonoBehaviour, so it is added to a GameObject, not created with new.
/// </summary>
public class UiManager : MonoBehaviour
{
    
}
