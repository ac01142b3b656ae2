/*
 * Serializable stage type with its list of paths. stagesCount is a plain field, so it must be set
 * alongside paths.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
internal class StagesPathsByType
{
    public StageType type;
    public List<string> paths;
    /// <summary>
    /// Cached paths.Count.
    /// </summary>
    public int stagesCount;
}
