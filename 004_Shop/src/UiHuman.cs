using System;

/// <summary>
/// The monthly calendar of another game's human offer: the month last watched and the calendar's
/// month. Nothing has been watched here.
/// </summary>
public static class UiHuman
{
    public static DateTime? LastWatchedMonth;

    public static CalendarPlayer GlobalCalendarPlayer { get; } = new CalendarPlayer();
}

public class CalendarPlayer
{
    public int Month => DateTime.Now.Month;
}
