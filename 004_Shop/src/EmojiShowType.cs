/// <summary>
/// Enum of emoji show cases; None is zero, so it is the default.
/// </summary>
public enum EmojiShowType
{
    None,
    OnGoal,
    OnNewStage,
    OnTarget,
    OnRagdoll
}
