using UnityEngine;

namespace Services.Keys
{
    /// <summary>
    /// The keys the player collects for the chest; the videos watched toward a key are counted
    /// under "countKeyWatchVideoForChest".
    /// </summary>
    public class KeysService
    {
        public int VideosWatchedCount => PlayerPrefs.GetInt("countKeyWatchVideoForChest", 0);
    }
}
