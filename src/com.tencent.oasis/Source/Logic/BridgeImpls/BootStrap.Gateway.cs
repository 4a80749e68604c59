/*
 * Gateway address step with no lookup: it reports success with an empty address at once to a
 * non-null callback. SVNVersion holds Application.version.
 */
using System;
using UnityEngine;

public static partial class BootStrap
{
    public static string SVNVersion = Application.version;

    public static void DoGateWayUpdateRequestAddress(Action<bool, string> requestAddressCallback)
    {
        if (requestAddressCallback != null)
        {
            requestAddressCallback(true, string.Empty);
        }
    }
}
