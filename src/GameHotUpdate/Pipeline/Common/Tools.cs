/*
 * Returns true when a file named "free" exists under Application.persistentDataPath.
 */
using System.IO;
using UnityEngine;

namespace Update
{
    public static class Tools
    {
        public static bool DisableUpdatePanel()
        {
            return File.Exists(Path.Combine(Application.persistentDataPath, "free"));
        }
    }
}
