/*
 * Serializable settings button kinds; GDPR is zero, so it is the default.
 */
using System;

[Serializable]
public enum SettingsButtonType
{
    GDPR,
    Vibro,
    Sound,
    Restore,
    Message
}
