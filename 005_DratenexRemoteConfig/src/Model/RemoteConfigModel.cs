/*
 * Holds a serializable map from string keys to untyped feature values.
 */
using System.Collections.Generic;
using System;

namespace Dratenex.RemoteConfig.Model
{
    [Serializable]
    public class RemoteConfigModel
    {
        public Dictionary<string, object> features;
    }
}
