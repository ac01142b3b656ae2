// Stand-in for the Firebase core SDK (Firebase.FirebaseApp, DependencyStatus): every dependency is
// reported available and the default app always exists.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available, UnavailableDisabled, UnavailableInvalid, UnavilableMissing, UnavailablePermission,
        UnavailableUpdaterequired, UnavailableUpdating, UnavailableOther
    }

    public sealed class FirebaseApp
    {
        private static readonly FirebaseApp defaultInstance = new FirebaseApp("__FIRAPP_DEFAULT");

        private FirebaseApp(string name) { Name = name; }

        public string Name { get; private set; }

        public static FirebaseApp DefaultInstance => defaultInstance;

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            UnityEngine.Debug.Log("[Firebase] dependencies: Available");
            return Task.FromResult(DependencyStatus.Available);
        }

        public static Task<DependencyStatus> CheckDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}
