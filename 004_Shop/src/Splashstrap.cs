using UnityEngine;


/// <summary>
/// Unity component; instances come from scenes or AddComponent, not new.
/// </summary>
public class Splashstrap : MonoBehaviour
{
    
}
