/*
 * Serializable settings of one cloud layer: transform, distance coefficient, width, invisible flag
 * and two image transforms.
 */
using System;
using UnityEngine;

[Serializable]
internal class LayerInfo
{
    public Transform cloudLayer;
    public float distanceCoefficient;
    public float width;
    public bool invisible;
    public Transform image1;
    public Transform image2;
}
