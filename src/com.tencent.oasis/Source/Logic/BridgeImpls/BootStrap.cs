/*
 * Starts the gateway address request with no callback, then reports true with an empty string to
 * the caller's callback, if one was given, and returns a completed task.
 */
#pragma warning disable CS0618

using LitJson;
using Oasis.Logging;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using System;


public static partial class BootStrap
{
    public static Task DoHotUpdateRequestAddress(Action<bool, string> progCallback)
    {
        DoGateWayUpdateRequestAddress(null);

        progCallback?.Invoke(true, string.Empty);
        return Task.CompletedTask;
    }
}
