using System;

/// <summary>
/// Raised by the debug panel when it opens.
/// </summary>
public static class DebugController
{
    public static event Action OnDebug;
}
