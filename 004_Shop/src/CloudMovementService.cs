/// <summary>
/// The shop's drifting clouds: Stop halts them when the shop closes.
/// </summary>
public static class CloudMovementService
{
    public static bool IsMoving { get; private set; } = true;

    public static void Stop()
    {
        IsMoving = false;
    }
}
