/*
 * Managed-side Puffer contracts: init stages, a callback interface and a manager interface that
 * mirror the IIPSMobile plugin calls, but take a PufferConfig instead of a config string and type
 * the init stage as PufferInitStage.
 */
using UnityEngine;
using System;
using IIPSMobile;

namespace GCloud.Puffer
{
    public enum PufferInitStage
    {
        PIS_Start = 0,            //开始
        PIS_DownResSnapshot = 1,  //下载ResSnapshot文件
        PIS_UpdateFileList = 2,   //更新文件列表
        PIS_GetResURL = 3,       //获取预下载列表返回CDN资源URL
    }

    public interface IPufferCallBack
    {
        void OnInitReturn(bool isSuccess, uint errorCode);
        /// <summary>
        /// The IIPSMobile callback passes this stage as a plain uint; here it arrives already typed
        /// as PufferInitStage.
        /// </summary>
        void OnInitProgress(PufferInitStage stage, uint nowSize, uint totalSize);
        void OnDownloadReturn(UInt64 taskId, uint fileid, bool isSuccess, uint errorCode);
        void OnDownloadProgress(UInt64 taskId, UInt64 nowSize, UInt64 totalSize);
    }

    /// <summary>
    /// Mirrors IIPSMobilePufferInterface except that it has no counterpart to
    /// PufferPluginGetLastError.
    /// </summary>
    public interface IPufferMgrInterface
    {
        //Pufffer初始化接口
        bool InitResManager(PufferConfig config, IPufferCallBack cb);
        //Pufffer反初始化接口
        void UnInitResManager();
        //Pufffer轮训接口
        void Update();
        //安卓获取文件ID
        uint GetFileId(string filePath);
        //检测资源文件是否可用
        bool IsFileReady(uint fileId);
        //安卓获取文件大小
        uint GetFileSizeCompressed(uint fileId);
        //下载文件
        UInt64 DownloadFile(uint fileId, bool forceDownload, uint priority);
        //撤销下载任务
        bool RemoveTask(UInt64 taskId);
    }


}  //namespace
