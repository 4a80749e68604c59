/*
 * Starts the gateway address request with no callback and returns an already completed task, so
 * awaiting it resumes at once.
 */
#pragma warning disable CS0618

using LitJson;
using Oasis.Logging;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using System;


/// <summary>
/// 放在主包中的 BootStrap 逻辑
/// </summary>
public static partial class BootStrap
{
    public static Task DoHotUpdateRequestAddress(Action<bool, string> progCallback)
    {
        DoGateWayUpdateRequestAddress(null);

        return Task.CompletedTask;
    }
}
