using System.IO;
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Where the game keeps its own files: under the application's persistent data folder.
    /// </summary>
    public static class CFilePath
    {
        public static string GetApplicationPathForFile(string FileName)
        {
            return Path.Combine(Application.persistentDataPath, FileName);
        }
    }
}
