using System.Collections.Generic;

namespace Prinomex.Base
{
    /// <summary>
    /// The game's generic analytics sink: one named event with its parameters; TrackEvent sends it
    /// through Track.
    /// </summary>
    public interface IAnalytics
    {
        void Track(string eventName, Dictionary<string, object> parameters);

        void TrackEvent(string eventName, Dictionary<string, object> parameters) => Track(eventName, parameters);
    }
}
