/// <summary>
/// The daily calendar: days in one cycle.
/// </summary>
public static class GameInSchedule
{
    public const int DAY_COUNT = 7;
}
