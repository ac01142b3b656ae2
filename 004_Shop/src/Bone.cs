using System;
using UnityEngine;

/// <summary>
/// A named bone of a character rig.
/// </summary>
[Serializable]
public class Bone
{
    public string name;
    public Transform transform;
}
