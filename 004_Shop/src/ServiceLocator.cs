using System;
using System.Collections.Generic;

/// <summary>
/// The game's one service registry: Register puts a service under its type, Get returns it.
/// </summary>
public static class ServiceLocator
{
    private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

    public static void Register<T>(T service) where T : class
    {
        services[typeof(T)] = service;
    }

    /// <summary>
    /// The service registered under T; null when there is none (or it was destroyed).
    /// </summary>
    public static T Get<T>() where T : class
    {
        return IsRegistered(typeof(T)) ? (T)services[typeof(T)] : null;
    }

    /// <summary>
    /// True when a live service is registered under the type; a destroyed Unity object counts as
    /// gone.
    /// </summary>
    public static bool IsRegistered(Type type)
    {
        if (!services.TryGetValue(type, out object service) || service == null)
        {
            return false;
        }
        return !(service is UnityEngine.Object unityObject) || unityObject != null;
    }
}
