/*
 * Saves and loads a whole IUserProfile asynchronously.
 */
using System.Threading.Tasks;


namespace Profile
{
public interface IUserProfileStorage
{
    Task Save(IUserProfile profile);
    Task<IUserProfile> Load();
}
}
