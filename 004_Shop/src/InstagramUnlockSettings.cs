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

    [SerializeField] private InstagramLinkInfo linkInfo;

    /// <summary>
    /// The link of Resources/InstagramUnlockSettings; empty when it is not shipped.
    /// </summary>
    public static string Link
    {
        get
        {
            var settings = Resources.Load<InstagramUnlockSettings>("InstagramUnlockSettings");
            return settings != null && settings.linkInfo != null ? settings.linkInfo.link : "";
        }
    }
}
