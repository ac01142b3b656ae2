using System.Collections.Generic;

/// <summary>
/// Keeps the parameters both as a list and as a dictionary, and either may be null.
/// </summary>
internal class TempEvent
{
    public string key;
    public List<CustomParameter> parameters;
    public Dictionary<string, object> parametersDictionary;

    /// <summary>
    /// An event queued for Firebase until it is initialised: its name and Firebase parameters.
    /// </summary>
    public string name { get => key; set => key = value; }
    public List<Firebase.Analytics.Parameter> param;
}
