using System.Collections.Generic;

/// <summary>
/// Keeps the parameters both as a list and as a dictionary, and either may be null.
/// </summary>
internal class TempEvent
{
    public string key;
    public List<CustomParameter> parameters;
    public Dictionary<string, object> parametersDictionary;
}
