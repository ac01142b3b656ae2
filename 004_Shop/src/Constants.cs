using System;
using System.Collections.Generic;

/// <summary>
/// Shared gameplay values. StageMaxValues caps the speed of a kick on each stage type.
/// </summary>
public static class Constants
{
    public const float DEFAULT_STAGE_MAX_VALUE = 1000f;

    public static readonly Dictionary<StageType, float> StageMaxValues = CreateStageMaxValues();

    private static Dictionary<StageType, float> CreateStageMaxValues()
    {
        var values = new Dictionary<StageType, float>();
        foreach (StageType stageType in Enum.GetValues(typeof(StageType)))
            values[stageType] = DEFAULT_STAGE_MAX_VALUE;
        return values;
    }
}
