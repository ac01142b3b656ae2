/// <summary>
/// An analytics record of a screen seen: the screen, what it showed and a result value.
/// </summary>
public class ScreenVisit
{
    public ScreenVisit(ScreenType screenType, string name, int value)
    {
        ScreenType = screenType;
        Name = name;
        Value = value;
    }

    public ScreenType ScreenType { get; }
    public string Name { get; }
    public int Value { get; }
}
