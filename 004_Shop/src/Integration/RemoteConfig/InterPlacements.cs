/*
 * Holds a single string array in its value field.
 */
namespace Integration.RemoteConfig
{
public class InterPlacements
{
    public string[] value;
}
}
