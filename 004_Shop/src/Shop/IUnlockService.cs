/*
 * Unlocks a good, optionally forced, returning a bool and taking an optional callback.
 */
using System;
using Profile;
using JetBrains.Annotations;


namespace Shop
{
public interface IUnlockService
{
    bool Unlock(IGood item, bool isForce, [CanBeNull] Action<bool> callback = null);
}
}
