/*
 * An unlock service that can also tell whether a good is locked.
 */
namespace Shop
{
public interface IUnlockManager : IUnlockService
{
    bool IsLocked(IGood item);
}
}
