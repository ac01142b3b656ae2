/*
 * Spins the wheel transforms in proportion to how far the car moved since the last recorded
 * position.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Car : MonoBehaviour
{
    private const float EPSILON = 0.000001f;
    
    [SerializeField]
    private List<Transform> wheels;
    [SerializeField]
    private float speedCoefficient;

    private Vector3 lastPosition;
    
    private void Awake()
    {
        lastPosition = transform.position;
    }

    void Update()
    {
        var currentPosition = transform.position;
        var carSpeed = (currentPosition - lastPosition).magnitude;

        // lastPosition moves only past EPSILON, so tiny steps add up until they count; with
        // speedCoefficient 100, a 0.05 step turns each wheel 5 degrees.
        if (carSpeed - EPSILON > 0)
        {
            foreach (var wheel in wheels)
            {
                wheel.Rotate(-Vector3.right * carSpeed * speedCoefficient);
            }

            lastPosition = currentPosition;
        }
    }
}
