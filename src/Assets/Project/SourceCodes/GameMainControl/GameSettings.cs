/*
 * Project-wide settings asset loaded from Resources; it holds the target platform and build
 * numbers and resolves which server to talk to. A runtime-only host override takes priority;
 * otherwise the host comes from the target platform. GetServerUrl then wraps the host in a
 * protocol and the CGI base path.
 */
using System;
using UnityEngine;

public class GameSettings : ScriptableObject
{
    /// <summary>
    /// Not serialized, so the override is never saved into the asset and starts empty on each
    /// instance.
    /// </summary>
    [NonSerialized]
    private string _customServerHost = string.Empty;

    public GameTargetPlatform TargetPlatform = GameTargetPlatform.Wg;
    public int versionCode;

    /// <summary>
    /// 整包版本
    /// </summary>
    public int BuildNumber;

    #region 属性
    /// <summary>
    /// 测试服环境
    /// </summary>
    public bool IsQAEnv
    {
        get { return GameTargetPlatform.QA == TargetPlatform; }
    }

    public bool IsWgDevEnv
    {
        get { return GameTargetPlatform.Wg == TargetPlatform; }
    }

    /// <summary>
    /// 是否正式服环境
    /// </summary>
    public bool IsReleaseEnv
    {
        get { return GameTargetPlatform.Release == TargetPlatform; }
    }
    #endregion

    #region 方法
    private static GameSettings mInstance;
    public static GameSettings Instance
    {
        get
        {
            if (mInstance == null)
            {
                // If the asset is missing, a blank instance with default field values (platform
                // Wg, build number 0) is used instead, after a warning.
                mInstance = Resources.Load<GameSettings>("GameSettings");
                if (mInstance == null)
                {
                    mInstance = ScriptableObject.CreateInstance<GameSettings>();
                    Debug.LogWarning("No GameSettings.");
                }
            }
            return mInstance;
        }
    }

    public string GetInUseServerHost()
    {
        // Null or empty means no override, so passing either to SetCustomServerHost clears it.
        if (!string.IsNullOrEmpty(_customServerHost))
        {
            return _customServerHost;
        }

        return GetHostByPlatform();
    }

    public void SetCustomServerHost(string host)
    {
        _customServerHost = host;
    }

    private string GetHostByPlatform()
    {
        // This initial value is returned only for a platform that no case handles, after the error
        // log.
        string host = "platform-server.example:8443";
        switch (TargetPlatform)
        {
            case GameTargetPlatform.Wg:
                host = ServerHostConfig.GetWgHost();
                break;
            case GameTargetPlatform.QA:
                // QA and QALive differ only in the port used when Global.IsTencentPlatform is
                // true; otherwise both return the same host.
                host = Global.IsTencentPlatform ? "platform-test.example:8600" : "qc-server.example:8080";
                break;
            case GameTargetPlatform.QALive:
                host = Global.IsTencentPlatform ? "platform-test.example:8200" : "qc-server.example:8080";
                break;
            case GameTargetPlatform.Release:
                host = ServerHostConfig.GetProductionHost();
                break;
            default:
                Debug.LogError("unhandle game platform:" + TargetPlatform);
                break;
        }
        return host;
    }

    public string GetServerUrl()
    {
        string protocol = "http";
        string host = GetInUseServerHost();

        if (host.EqualsAny("platform-server.example:8700", "platform-server.example:8443", "live-server.example", "oa-server.example"))
        {
            protocol = "https";
        }

        return string.Format("{0}://{1}/{2}", protocol, host, ServerHostConfig.GetCGIBasePath());
    }
    #endregion
}
