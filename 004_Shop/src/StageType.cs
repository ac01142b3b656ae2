/// <summary>
/// Field is zero, so new stages belong at the end to keep stored values.
/// </summary>
public enum StageType
{
    Field,      // поле
    Forest,
    Beach,
    City,
    Winter,
    Moon
}
