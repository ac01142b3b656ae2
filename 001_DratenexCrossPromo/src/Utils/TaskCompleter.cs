using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Dratenex.CrossPromo.Utils
{
    /// <summary>
    /// Awaiting Get gives way once (the rest runs as a continuation), so work that was started just
    /// before, such as the geolocation lookup, can go ahead first.
    /// </summary>
    public static class TaskCompleter
    {
        public static YieldAwaitable Get => Task.Yield();
    }
}
