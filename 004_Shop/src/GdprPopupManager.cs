using System;

/// <summary>
/// Tells listeners when the GDPR popup opens (true) and closes (false).
/// </summary>
public static class GdprPopupManager
{
    public static class GdprPopupControl
    {
        public static Action<bool> onGdprPopupActiveStateChanged;
    }
}
