/*
 * Resolves server host strings by name and picks hosts for the current platform. GetHost looks the
 * name up in s_ServerConfig and joins the optional param according to the entry's scheme. Any name
 * that starts with a known CGI prefix and a hyphen is sent to the "domain" entry first. The
 * GetWgHost, GetProductionHost and GetCGIBasePath accessors read one PlatformServerConfig. That
 * config is built from Global.platform on first use and kept for the rest of the run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One table entry: a host string, plus the scheme GetHost uses to combine it with its param.
/// </summary>
public class ServerHostNode
{
    public string Host;
    public ServerHostConcatScheme Scheme;
}

/// <summary>
/// Wg host, production host and CGI base path for one platform.
/// </summary>
public class PlatformServerConfig
{
    public string wgHost;
    public string productionHost;
    public string cgiPath;

    public PlatformServerConfig(string wg, string production, string cgi)
    {
        this.wgHost = wg;
        this.productionHost = production;
        this.cgiPath = cgi;
    }
}

public class ServerHostConfig
{
    public const string TencentPreProductionHost = "live.game.publisher.example:8700";
    public const string TencentQaHost = "test.game.publisher.example:8600";
    public const string TencentQaLiveHost = "test.game.publisher.example:8200";
    public const string TencentiOSVerifyHost = "test.game.publisher.example:8300";
    public const string TencentProductionHost = "live.game.publisher.example:8443";
    public const string TencentWgHost = "islandwg.studio-cn.example:8080";

    public const string OasisWgHost = "islandoa-qc.studio.example:8080";
    public const string OasisProductionHost = "islandoa.partner.example";

    public const string BraroliaWgHost = "islandegg-qc.studio.example:8080";
    public const string BraroliaProductionHost = "islandegg.partner.example";

    public const string TencentCGIPrefix = "wg";
    public const string OasisCGIPrefix = "oa";
    public const string BraroliaCGIPrefix = "egg";

    /// <summary>
    /// Keys are the names passed to GetHost. The key built from the first CGI prefix matches only
    /// that exact name, because a name with the prefix plus a hyphen is redirected to "domain"
    /// before the lookup.
    /// </summary>
    public static Dictionary<string, ServerHostNode> s_ServerConfig = new Dictionary<string, ServerHostNode>()
    {
        {"release",         new ServerHostNode(){Host = TencentProductionHost, Scheme = ServerHostConcatScheme.None}},
        {"pre_tc",          new ServerHostNode(){Host = TencentPreProductionHost, Scheme = ServerHostConcatScheme.None}},

        {TencentCGIPrefix,          new ServerHostNode() {Host = TencentWgHost, Scheme = ServerHostConcatScheme.None}},

        //test
        {"qa",              new ServerHostNode(){Host = TencentQaHost, Scheme = ServerHostConcatScheme.None}},
        {"test",            new ServerHostNode(){Host = "test.game.publisher.example",Scheme = ServerHostConcatScheme.Port}},
        {"phpnew",          new ServerHostNode(){Host = "192.168.0.62:8080", Scheme = ServerHostConcatScheme.Path}},
        {"pre",             new ServerHostNode(){Host = "203.0.113.10:8080", Scheme = ServerHostConcatScheme.None}},
        {"pre_in",          new ServerHostNode(){Host = "192.168.0.54:8080", Scheme = ServerHostConcatScheme.None}},

        // oasis
        {"oaqc",            new ServerHostNode(){Host = OasisWgHost, Scheme = ServerHostConcatScheme.None}},
        {"domain",          new ServerHostNode(){Host = "island{0}.studio.example:8080", Scheme = ServerHostConcatScheme.Domain}},
        {"oarelease",       new ServerHostNode(){Host = OasisProductionHost, Scheme = ServerHostConcatScheme.None}},

        {"eggrelease",         new ServerHostNode(){Host = BraroliaProductionHost, Scheme = ServerHostConcatScheme.None}},
        
    };

    const string TencentBaseCGI = "islandwg/m/";
    const string OasisBaseCGI = "islandoa/m/";
    const string BraroliaBaseCGI = "islandegg/m/";

    static PlatformServerConfig s_platformServer = null;

    /// <summary>
    /// True when cmd starts with any of the three prefixes followed by "-"; a bare prefix does not
    /// count. A null cmd throws at StartsWith.
    /// </summary>
    static bool IsCommonCGICommand(string cmd)
    {
        string[] prefix = { TencentCGIPrefix, OasisCGIPrefix, BraroliaCGIPrefix };
        foreach (var item in prefix)
        {
            if (cmd.StartsWith(item + "-"))
                return true;
        }
        return false;
    }

    /// <summary>
    /// An unknown name logs a warning and returns an empty string, so callers must handle an empty
    /// result.
    /// </summary>
    public static string GetHost(string name, string param)
    {
        string host = name;
		if (IsCommonCGICommand(name))
            host = "domain";

        if (!s_ServerConfig.ContainsKey(host))
        {
            Debug.LogWarning("no server config: name=" + host);
            return string.Empty;
        }

        var value = s_ServerConfig[host];
        switch (value.Scheme)
        {
            case ServerHostConcatScheme.None:
                return value.Host;
            // Path and Port append param even when it is null or empty, which leaves a trailing
            // separator.
            case ServerHostConcatScheme.Path:
                return value.Host + "/" + param;
            case ServerHostConcatScheme.Port:
                return value.Host + ":" + param;
            // Fills {0} with the full original name, not "domain". A prefixed name with param "x"
            // yields the formatted host followed by "/x"; an empty param adds nothing.
            case ServerHostConcatScheme.Domain:
                string _host = string.Format(value.Host, name);
                if (!string.IsNullOrEmpty(param))
                    _host += "/" + param;
                return _host;
            default:
                Debug.LogWarning("not support scheme:" + value.Scheme);
                return string.Empty;
        }
    }

    /// <summary>
    /// Overwrites s_platformServer based on Global.platform. Any platform not listed falls back to
    /// one platform's wg host combined with another platform's production host and CGI path.
    /// </summary>
    static void SetupPlatformServer()
    {
        switch(Global.platform)
        {
            case Platform.Tencent:
                s_platformServer = new PlatformServerConfig(TencentWgHost, TencentProductionHost, TencentBaseCGI);
                break;
            case Platform.Oasis:
                s_platformServer = new PlatformServerConfig(OasisWgHost, OasisProductionHost, OasisBaseCGI);
                break;
            case Platform.Brarolia:
                s_platformServer = new PlatformServerConfig(BraroliaWgHost, BraroliaProductionHost, BraroliaBaseCGI);
                break;
            default:
                s_platformServer = new PlatformServerConfig(BraroliaWgHost, TencentProductionHost, TencentBaseCGI);
                break;
        }
    }

    /// <summary>
    /// Builds the config only on the first read, so later changes to Global.platform are not picked
    /// up.
    /// </summary>
    static PlatformServerConfig PlatformServer
    {
        get
        {
            if (s_platformServer == null)
                SetupPlatformServer();

            return s_platformServer;
        }
    }

    public static string GetWgHost()
    {
        return PlatformServer.wgHost;
    }

    public static string GetProductionHost()
    {
        return PlatformServer.productionHost;
    }

    public static string GetCGIBasePath()
    {
        return PlatformServer.cgiPath;
    }
}
