using System.Collections.Generic;

/// <summary>
/// Analytics record of an obstacle hit.
/// </summary>
public class CollisionDataModel
{
    public float Time;
    public string Name;
}

/// <summary>
/// One shared model of each type, made on first request.
/// </summary>
public static class Factory
{
    private static readonly Dictionary<System.Type, object> models = new Dictionary<System.Type, object>();

    public static T CreateOrUpdateModel<T>() where T : new()
    {
        if (!models.TryGetValue(typeof(T), out object model))
        {
            model = new T();
            models[typeof(T)] = model;
        }
        return (T)model;
    }
}
