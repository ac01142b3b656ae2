// Stand-in for the Firebase core SDK (Firebase.FirebaseApp, DependencyStatus): every dependency is
// reported available.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public sealed class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            UnityEngine.Debug.Log("[Firebase] dependencies: Available");
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
