using System;
using System.IO;
using UnityEngine;

namespace Dratenex.CrossPromo.UnityInterface
{
    public static class UnityWebUtil
    {
        /// <summary>
        /// A stored local path that runs through a folder of this name is cut at that folder and set
        /// under the current persistent data path (app container paths change between installs).
        /// URLs with a scheme and paths without that folder are returned as they are.
        /// </summary>
        public static string CapFolderByName(string url, string folderName)
        {
            if (string.IsNullOrEmpty(url) || url.Contains("://")) return url;

            var marker = "/" + folderName + "/";
            var index = url.Replace('\\', '/').LastIndexOf(marker, StringComparison.Ordinal);
            return index < 0 ? url : Path.Combine(Application.persistentDataPath, url.Substring(index + 1));
        }
    }
}
