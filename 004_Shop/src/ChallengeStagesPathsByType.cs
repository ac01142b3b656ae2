using System;

/// <summary>
/// The Resources path of one challenge stage prefab and the challenge it holds.
/// </summary>
[Serializable]
internal class ChallengeStagesPathsByType
{
    public ChallengeType type;
    public string path;
}
