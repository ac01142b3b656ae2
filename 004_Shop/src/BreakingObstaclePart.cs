/*
 * Reports collisions to a listener until it breaks; Break frees its Rigidbody to fall under
 * gravity, places it at a random offset from the given point and launches it.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class BreakingObstaclePart : MonoBehaviour
{
    public event Action<Vector3, Vector3> OnCollide; 
    
    [SerializeField]
    private Vector3 minOffset;
    [SerializeField]
    private Vector3 maxOffset;
    [SerializeField]
    private Vector3 rotationCoefficients;
    [SerializeField]
    private float forceCoefficient;
    
    
    private bool isBreaking;

    private void OnCollisionEnter(Collision other)
    {
        if (!isBreaking) 
            OnCollide?.Invoke(other.relativeVelocity, other.contacts[0].point);
    }

    public void Break(Vector3 force, Vector3 position)
    {
        // With minOffset (0,0,0), maxOffset (0,2,0) and a random 0.5, the part lands 1 unit above
        // the point.
        var offset = Vector3.Lerp(minOffset, maxOffset, UnityEngine.Random.value);

        var myRigidbody = GetComponent<Rigidbody>();
        myRigidbody.isKinematic = false;
        myRigidbody.constraints = RigidbodyConstraints.None;
        myRigidbody.useGravity = true;
        
        
        myRigidbody.position = position;
        myRigidbody.transform.position = position + offset;

        
        // VelocityChange ignores mass, so each part gains the same speed for the same force.
        myRigidbody.AddForce(force * forceCoefficient, ForceMode.VelocityChange);
        
        isBreaking = true;
    }
}
