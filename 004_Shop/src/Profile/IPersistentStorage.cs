/*
 * Writes and reads a single value of type T asynchronously.
 */
using System.Threading.Tasks;


namespace Profile
{
public interface IPersistentStorage<T>
{
    Task Write(T obj);
    Task<T> Read();
}
}
