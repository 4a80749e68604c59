/*
 * Contracts between the game and a Puffer plugin: init takes a callback object and a config
 * string, file paths map to uint file ids used by the other calls, and DownloadFile returns a
 * 64-bit task id that the download callbacks and RemoveTask refer to.
 */
using System;

namespace IIPSMobile
{
    public interface IIPSMobilePufferCallbackInterface
    {
        void OnPufferInitReturn(bool isSuccess, uint errorCode);
        void OnPufferInitProgress(uint stage, uint nowSize, uint totalSize);
        void OnPufferDownloadReturn(UInt64 taskId, uint fileid, bool isSuccess, uint errorCode);
        void OnPufferDownloadProgress(UInt64 taskId, UInt64 nowSize, UInt64 totalSize);
    }

    public interface IIPSMobilePufferInterface
    {
        bool PufferPluginInit(IIPSMobilePufferCallbackInterface cb, string config);
        void PufferPluginUninit();
        void PufferPluginUpdate();
        uint PufferPluginGetFileId(string filepath);
        bool PufferPluginIsFileReady(uint fileId);
        uint PufferPluginGetFileSizeCompressed(uint fileId);
        UInt64 PufferPluginDownloadFile(uint fileId, bool forceSync, uint priority);
        bool PufferPluginRemoveTask(UInt64 taskId);
        uint PufferPluginGetLastError();
    }

}  //namespace
