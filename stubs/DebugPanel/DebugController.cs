// Stand-in for the debug panel plug-in that TouchManager listens to (not in the first commit):
// its opener, a button the host puts on the UI canvas (UI/DebugPanel), raises OnDebug.
using System;

/// <summary>
/// Raised by the debug panel when it opens.
/// </summary>
public static class DebugController
{
    public static event Action OnDebug;

    public static void Open() => OnDebug?.Invoke();
}
