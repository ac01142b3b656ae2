/// <summary>
/// Pairs a from and a to permission state.
/// </summary>
public class OSPermissionStateChanges
{
    public OSPermissionState to;
    public OSPermissionState from;
}
