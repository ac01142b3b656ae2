using UnityEngine;


/// <summary>
/// Declares no members; it is a MonoBehaviour that implements IAnimation.
/// </summary>
public class GoalKeeperAnimation : MonoBehaviour, IAnimation
{
    
}
