// Stand-in for Tencent GCloud Dolphin (the app updater): no update is ever pending, so a check reports the installed version as the newest and an update has nothing to download.
namespace GCloud.Dolphin
{
    public partial class DolphinNative
    {
        public void CheckAppUpdate(DolphinCallBackInterface callback)
        {
            callback.OnNoticeNewVersionInfo(new NewVersionInfo { versionStr = UnityEngine.Application.version, isCurrentNewest = true });
        }

        public void StartUpdate(DolphinCallBackInterface callback)
        {
            callback.OnNoticeUpdateSuccess();
        }
    }
}
