/// <summary>
/// Enum of fill states; None is zero, so it is the default.
/// </summary>
public enum FillType
{
    None,
    Half,
    Full,
    UncompletedTask,
    CompletedTask,
    CompletedMission
}
