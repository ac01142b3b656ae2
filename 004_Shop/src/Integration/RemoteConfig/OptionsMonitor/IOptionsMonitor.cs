/*
 * Gives the current options value and an event raised on update; out lets a monitor of a derived
 * type pass as one of its base.
 */
using System;


namespace Integration.RemoteConfig.OptionsMonitor
{
public interface IOptionsMonitor<out TOptions>
{
    TOptions CurrentValue { get; }
    event EventHandler<OptionsUpdateArgs> OnUpdated;
}
}
