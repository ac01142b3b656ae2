/*
 * Serializable link from a character to its mesh filter prefab.
 */
using System;
using UnityEngine;

[Serializable]
internal class NumberInfo
{
    public char number;
    public MeshFilter meshFilterPrefab;
}
