/*
 * Serializable camera offset, camera angles and curve of one stage.
 */
using System;
using UnityEngine;

[Serializable]
public class StageSettings
{
    public Vector3 cameraOffset;
    public Vector3 cameraEulerAngles;
    public BezieCurve bezieCurve;
}
