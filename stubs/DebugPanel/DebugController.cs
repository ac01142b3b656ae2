// Stand-in for the debug panel plug-in that TouchManager listens to (not in the first commit):
// the host's `debug` command opens it, which raises OnDebug.
using System;

/// <summary>
/// Raised by the debug panel when it opens.
/// </summary>
public static class DebugController
{
    public static event Action OnDebug;

    public static void Open() => OnDebug?.Invoke();
}
