/*
 * Listens to collisions from all its parts. The first one reported breaks every part if its
 * relative velocity reaches minVelocityForBreak, raises OnBreak with the contact point, and ends
 * all further handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BreakingObstacle : MonoBehaviour
{
    public event Action<Vector3> OnBreak;
    
    [SerializeField]
    private List<BreakingObstaclePart> breakingParts;
    [SerializeField]
    private float minVelocityForBreak;

    private bool isBreaking;
    
    private void Awake()
    { 
        foreach (var breakingPart in breakingParts)
        {
            breakingPart.OnCollide += (velocity, position) =>
            {
                if ( isBreaking)
                    return;

                foreach (var part in breakingParts)
                {
                    if ( velocity.magnitude >= minVelocityForBreak )
                        part.Break((velocity - part.transform.position).normalized * 5f, position);
                }
                
                OnBreak?.Invoke(position);

                // Latched even when the hit was too slow to break anything, so only the first
                // collision ever counts.
                isBreaking = true;
            };
        }
    }
}
