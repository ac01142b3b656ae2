/*
 * Serializable mesh renderer prefab tied to a from and a to stage type.
 */
using System;
using UnityEngine;

[Serializable]
internal class IntermediateStageInfo
{
    public MeshRenderer meshFilterPrefab;
    public StageType from;
    public StageType to;
}
