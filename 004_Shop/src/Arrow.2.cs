using UnityEngine;


/// <summary>
/// Declares no members; as a MonoBehaviour it is added to a GameObject, not created with new.
/// </summary>
public class Arrow : MonoBehaviour
{
    
}
