using System;
using UnityEngine;

[CreateAssetMenu]
public class InstagramUnlockSettings : ScriptableObject
{
    /// <summary>
    /// Private nested type, so only InstagramUnlockSettings can reference it directly.
    /// </summary>
    [Serializable]
    class InstagramLinkInfo
    {
        public string link;
    } 

}
