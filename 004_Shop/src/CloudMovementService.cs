/// <summary>
/// The shop's drifting clouds (none here): Stop halts them when the shop closes.
/// </summary>
public static class CloudMovementService
{
    public static void Stop()
    {
    }
}
