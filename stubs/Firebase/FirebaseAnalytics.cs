// Stand-in for Firebase Analytics (Firebase.Analytics.FirebaseAnalytics, Parameter): each event is
// logged to the console and kept in FirebaseAnalytics.LoggedEvents.
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    public static class FirebaseAnalytics
    {
        private static readonly object sync = new object();

        /// <summary>Every event logged so far, in order, with its parameters.</summary>
        public static readonly List<(string Name, Dictionary<string, object> Parameters)> LoggedEvents =
            new List<(string Name, Dictionary<string, object> Parameters)>();

        public static void LogEvent(string name) => Record(name);

        public static void LogEvent(string name, string parameterName, string parameterValue) => Record(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, params Parameter[] parameters) => Record(name, parameters);

        /// <summary>
        /// Event and parameter names are stored as given, with no checks, whereas Firebase drops
        /// events whose names break its length, character or reserved-prefix rules.
        /// </summary>
        private static void Record(string name, params Parameter[] parameters)
        {
            var values = new Dictionary<string, object>();
            foreach (var parameter in parameters ?? new Parameter[0])
            {
                values[parameter.Name] = parameter.Value;
            }
            lock (sync) { LoggedEvents.Add((name, values)); }
            UnityEngine.Debug.Log("[Firebase Analytics] " + name + (values.Count == 0 ? "" :
                " {" + string.Join(", ", values.Select(p => p.Key + "=" + p.Value)) + "}"));
        }
    }
}
