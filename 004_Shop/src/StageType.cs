/// <summary>
/// Enum of stage kinds; Field is zero, so the default is Field, not None.
/// </summary>
public enum StageType
{
    Field,      // поле
    Forest,
    Beach,
    City,
    Winter,
    Moon,
    None,
    Simple,
    Level,
    Regular,
    EasyRegular,
    MediumRegular,
    HardRegular,
    Boss,
    Bonus,
    Finish,
    Cactus,
    RandomLevel,
    Special,
    Finite,
    Infinite
}
