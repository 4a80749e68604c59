/*
 * Maps game URLs to the protobuf response type expected for each one. The static constructor fills
 * a fixed table once. GetUrlResultMessageType first normalizes a full URL with
 * NetUtils.ConvertFullUrlToGameUrl, then does an exact lookup. The instance is reached through the
 * CSharpSingleton base, while the table itself is static.
 */
using System;
using System.Collections.Generic;
using pb;
using XLua;

public class ProtocolModeDefine : CSharpSingleton<ProtocolModeDefine>
{
    /// <summary>
    /// Keys match exactly, so a trailing slash matters: "msgcenter/get/" and "msgcenter/get" are
    /// different keys. Several URLs may share one type, as the two report paths do with
    /// CSCommonRsp. Dictionary.Add throws on a duplicate key, which would make the type fail to
    /// initialize.
    /// </summary>
    static ProtocolModeDefine()
    {
        s_urlToProtoTypeMap = new Dictionary<string, System.Type>();
        s_urlToProtoTypeMap.Add("msgcenter/get/", typeof(MessageCenterRsp));
        s_urlToProtoTypeMap.Add("userRelation/get", typeof(UserRelationShipRsp));
        s_urlToProtoTypeMap.Add("weeklypaper/get/", typeof(WeeklyPaperRsp));
        s_urlToProtoTypeMap.Add("carnival/boomQuery", typeof(CarinvalBoomQueryRsp));
        s_urlToProtoTypeMap.Add("carnival/boomDown", typeof(CarinvalBoomDownRsp));
        s_urlToProtoTypeMap.Add("slingshot/getShotMsg", typeof(SlingshotStealMsgRsp));
        s_urlToProtoTypeMap.Add("unionComp/applyInfo", typeof(UnionCompetitionApplyInfoRsp));
        s_urlToProtoTypeMap.Add("unionComp/apply", typeof(UnionCompetitionApplyRsp));
        s_urlToProtoTypeMap.Add("unionComp/rank", typeof(UnionCompetitionRankRsp));
        s_urlToProtoTypeMap.Add("friendHelp/help", typeof(FriendHelpRsp));
        s_urlToProtoTypeMap.Add("friendHelp/helpInfo", typeof(FriendHelpInfoRsp));
        s_urlToProtoTypeMap.Add("friendHelp/reward/", typeof(FriendHelpRewardRsp));
        s_urlToProtoTypeMap.Add("report/active/", typeof(CSCommonRsp));
        s_urlToProtoTypeMap.Add("report/beyondFriend", typeof(BeyondFriendResportRsp));
        s_urlToProtoTypeMap.Add("unionComp/queryServer", typeof(UnionCompetitionQueryServerRsp));
        s_urlToProtoTypeMap.Add("report/task/", typeof(CSCommonRsp));
    }
    
    [CSharpCallLua]
    private static Func<ProtocolModeDefine, string, Type> __Hitfix0_GetUrlResultMessageType = null;
	
	public Type GetUrlResultMessageType(string url)
    {
        if (__Hitfix0_GetUrlResultMessageType != null)
        {
            return __Hitfix0_GetUrlResultMessageType(this, url);
        }
        // The table holds only the converted form, so lookups must use the converted string.
        url = NetUtils.ConvertFullUrlToGameUrl(url);

        if (s_urlToProtoTypeMap.ContainsKey(url))
        {
            return s_urlToProtoTypeMap[url];
        }

        // Unregistered URLs return null, and callers must handle that case.
        return null;
    }

    /// <summary>
    /// Assigned only in the static constructor and shared by every instance.
    /// </summary>
    private static readonly Dictionary<string, Type> s_urlToProtoTypeMap;
}
