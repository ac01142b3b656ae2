/// <summary>
/// Enum of complexity levels, ordered None, Easy, Medium, Hard, with None as zero.
/// </summary>
public enum StageComplexityType
{
    None,
    Easy,
    Medium,
    Hard
}
