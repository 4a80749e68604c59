using UnityEngine;
using IIPSMobile;
using System;
#if (UNITY_ANDROID)
using LitJson;
#endif

namespace GCloud.Dolphin
{
    public enum UpdateType
    {
        UpdateType_Source = 1,
        UpdateType_Program = 2
    }

    public enum UpdateInitType
    {
        UpdateInitType_OnlyProgram = 1,
        UpdateInitType_OnlySource = 2,
        UpdateInitType_Normal = 3
    }

    public enum StringInitType
    {
        Chinese = 1,
        English = 2
    }

    #region define

    public delegate void DolphinCallBackDelegate(Int32 errorcode, string msg);
    public delegate void DolphinLog02Delegate(Int32 pri, string msg);
    public delegate void DolphinErrorCodeDelegate(IIPSMobileErrorCodeCheck.error_type errortype);       //GetUpdateErrorString

    public delegate void DolphinMsgDelegate();
    public delegate void UnityMsgDelegate(IntPtr objselfptr, IntPtr methodptr);

    public enum MessageBoxType                                                                          //对话框模式
    {
        MessageBoxType_Normal = 1,
        MessageBoxType_Retry = 2
    };

    public struct NewVersionInfo
    {
        public string versionStr;                                                                     //后台返回的最新版本号
        public uint needDownloadSize;                                                               //更新时需要下载的大小
        public bool isForce;                                                                          //是否有强更接口
        public UpdateType updateType;                                                                   //后台返回的最新版本包类型
        public string userDefineStr;                                                                  //md5返回的信息，项目可以用来做版本内差异化
        public bool isCurrentNewest;                                                                 //本地已经是最新
    }

    public interface DolphinCallBackInterface
    {
        void OnNoticeNewVersionInfo(NewVersionInfo newVersionInfo);

        void OnUpdateProgressInfo(string msg, UInt32 nowSize, UInt32 totalSize, bool isDownloading);

        void OnUpdateMessageBoxInfo(string msg, MessageBoxType msgBoxType, bool isError, UInt32 errorCode);     //消息提示

        //begin dolphin 2.0 -------------------------
        void OnNoticeInstallApk(string apkPath);
        void OnNoticeUpdateSuccess();
        void OnNoticeChangeSourceVersion(string newVersionStr);                                                           //资源更新成功后，通知前端修改版本号
        void OnNoticeFirstExtractSuccess();
        //end dolphin 2.0 ---------------------------
    }

    public interface IDolphinInfoStringInterface
    {
        //设置更新阶段提示文本
        string GetUpdateInfoString(IIPSMobileVersionCallBack.VERSIONSTAGE curVersionStage, UpdateType updatetype, ref bool isDownloading);
    }

    public interface IDolphinErrorStringInterface
    {
        string GetUpdateErrorString(IIPSMobileErrorCodeCheck.error_type errortype);
    }

    #endregion

}  //namespace
