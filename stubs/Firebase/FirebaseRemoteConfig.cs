// Stand-in for Firebase Remote Config (Firebase.RemoteConfig): FetchAsync and ActivateAsync succeed;
// fetched values come from the JSON file named by the environment variable
// FIREBASE_REMOTE_CONFIG_FILE (one flat object: "key": string, number, bool, or object/array kept
// as its JSON text); keys missing there, or all keys when the variable is unset, are absent, so
// the code keeps its own defaults.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }

    public enum FetchFailureReason { Invalid, Throttled, Error }

    public struct ConfigValue
    {
        private readonly string text;

        internal ConfigValue(string text)
        {
            this.text = text;
        }

        public string StringValue => text ?? "";
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason { get; internal set; } = FetchFailureReason.Invalid;
        public DateTime FetchTime { get; internal set; } = DateTime.MinValue;
    }

    public sealed class FirebaseRemoteConfig
    {
        /// <summary>Environment variable holding the path of the JSON file with the remote values.</summary>
        public const string FileVariable = "FIREBASE_REMOTE_CONFIG_FILE";

        private static readonly FirebaseRemoteConfig defaultInstance = new FirebaseRemoteConfig();

        private readonly object sync = new object();
        private Dictionary<string, string> fetched;
        private Dictionary<string, string> active = new Dictionary<string, string>();

        public static FirebaseRemoteConfig DefaultInstance => defaultInstance;

        public ConfigInfo Info { get; } = new ConfigInfo();

        public Task FetchAsync(TimeSpan cacheExpiration)
        {
            // cacheExpiration is ignored, so every call rereads the file, whereas the SDK keeps
            // its cached values while the last fetch is younger than that span.
            var path = Environment.GetEnvironmentVariable(FileVariable);
            try
            {
                var values = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(path))
                {
                    using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
                    {
                        foreach (var property in doc.RootElement.EnumerateObject())
                        {
                            values[property.Name] = property.Value.ValueKind == JsonValueKind.String
                                ? property.Value.GetString()
                                : property.Value.GetRawText();
                        }
                    }
                }
                lock (sync)
                {
                    fetched = values;
                    Info.LastFetchStatus = LastFetchStatus.Success;
                    Info.FetchTime = DateTime.UtcNow;
                }
                UnityEngine.Debug.Log("[Firebase RemoteConfig] fetched " + values.Count + " values" + (string.IsNullOrEmpty(path) ? "" : " from " + path));
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                lock (sync)
                {
                    Info.LastFetchStatus = LastFetchStatus.Failure;
                    Info.LastFetchFailureReason = FetchFailureReason.Error;
                }
                UnityEngine.Debug.LogWarning("[Firebase RemoteConfig] fetch failed: " + e.Message);
                return Task.FromException(new FirebaseException(1, "Remote config fetch failed: " + e.Message));
            }
        }

        public Task<bool> ActivateAsync()
        {
            lock (sync)
            {
                if (fetched == null)
                {
                    return Task.FromResult(false);
                }
                active = fetched;
                fetched = null;
            }
            UnityEngine.Debug.Log("[Firebase RemoteConfig] activated");
            return Task.FromResult(true);
        }

        public IDictionary<string, ConfigValue> AllValues
        {
            get
            {
                lock (sync)
                {
                    return active.ToDictionary(p => p.Key, p => new ConfigValue(p.Value));
                }
            }
        }
    }
}

namespace Firebase
{
    public class FirebaseException : Exception
    {
        public FirebaseException(int errorCode, string message) : base(message) { ErrorCode = errorCode; }

        public int ErrorCode { get; private set; }
    }
}
