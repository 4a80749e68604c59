// Stand-in for Tencent GCloud (with its Dolphin updater and Puffer downloader): the SDK types the first commit's GCloud declarations name; no native plugin runs, so no update is ever pending.
namespace GCloud
{
    public class Result { }
    public interface IServiceBase { }
    public interface IExtendPayServiceBase { }
    public class AccountInfo { }
    public class Token { }
    public class ConnectedInfo { }
    public class ConnectorInitInfoBase { }
    public class RouteInfoBase { }
    public abstract class ActionBufferBase : ApolloBufferBase { }
}

namespace GCloud.Dolphin
{
    public class UnityOnMessage { }

    public partial class DolphinNative
    {
        // The native Dolphin updater is not part of this build: nothing to initialise, no new version to report.
        void initNative(UpdateInitType initType, string configInJson) { }
    }
}

namespace GCloud.Puffer
{
    public class PufferConfig { }
}

namespace GCloudTdr
{
    public class TdrError { public enum ErrorType { } }
}
