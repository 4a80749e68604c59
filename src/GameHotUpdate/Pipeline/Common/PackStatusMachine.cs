/*
 * Static state for the whole process: agree flags that are replaced wholesale, and an update
 * result code taken from CSBridge.
 */
using System.Collections.Generic;

namespace Update
{
    public static class PackStatusMachine
    {
        public static List<int> AgreeFlags = new List<int>();

        public static int UpdateResCode { get; private set; }

        public static void FillAgreeFlag(List<int> types)
        {
            AgreeFlags.Clear();
            AgreeFlags.AddRange(types);
        }

        public static void CheckUpdate(bool isNeedShow)
        {
            // The code is 2 when CSBridge reports a new version, otherwise 0.
            UpdateResCode = CSBridge.Instance.HasNewVersion ? 2 : 0;
        }
    }
}
