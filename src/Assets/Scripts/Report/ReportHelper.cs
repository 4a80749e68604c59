/*
 * Builds and posts activity reports to the server. ReportAction forms a siteuid that depends on
 * the platform and a pipe-separated content string from FormatContent, then posts both to
 * report/active/ without blocking the screen. Reporting can be turned off by ParseSwitchInfo from
 * the login response; ReportTriggerRegisterReward and AddReportField ignore that switch.
 */
using System.Text;
using Helper;
using UnityEngine;

public class ReportHelper
{
    private static bool s_enable = true;//是否开启上报，由于客户端规避了登录上报和服务器重复，所以这里全部开启

    /// <summary>
    /// One builder is created lazily and reused across all reports to avoid allocating a new one
    /// each time.
    /// </summary>
    private static StringBuilder s_strbuilder;

    public static void ReportTriggerRegisterReward()
    {
        WWWForm form = new WWWForm();
        // Posts an empty form with no callback, so the result is not observed here.
        HTTP.Submit("reward/register", form, null);
    }

    public static void ReportAction(ReportOptionalData data, HTTPCallback callback = null)
    {
        if (!s_enable)
        {
            return;
        }

        WWWForm form = new WWWForm();
        switch (Global.platform)
        {
            // One platform sends its own open ID; the next two send the logged-in login uid, or
            // "0" when it is empty; all others send "0".
            case Platform.Tencent:
                form.AddField("siteuid", Global.tencentUserData.OpenID);
                break;
            case Platform.Brarolia:
            case Platform.Oasis:
                form.AddField("siteuid", !string.IsNullOrEmpty(LoginPlatformFacebook.Uid) ? LoginPlatformFacebook.Uid : "0");
                break;
            default:
                form.AddField("siteuid", "0");
                break;
        }

        form.AddField("content", FormatContent(data));
        //详细上报的时候不需要拦截屏幕（返回true会阻止服务器主动推送的执行）
        HTTP.SubmitWithoutStop("report/active/", form, (json, protodata) =>
        {
            // The response is passed on only if a caller gave a callback; otherwise it is dropped.
            if (callback != null)
            {
                callback(json, protodata);
            }
        });
    }

    public static void ParseSwitchInfo(LitJson.JsonData loginJson)
    {
        // A missing ActivePoint key counts as 1, so reporting stays on unless the server sends a
        // value other than 1.
        s_enable = JsonUtils.GetInt(loginJson, "ActivePoint", 1) == 1;
    }

    private static string FormatContent(ReportOptionalData optionalData)
    {
        if (s_strbuilder == null)
        {
            s_strbuilder = new StringBuilder(128);
        }

        // Setting Length to 0 clears the text left by the last report while keeping the buffer.
        s_strbuilder.Length = 0;
        // Seventeen fields follow in a fixed order that the server splits on "|"; only the last
        // one has no trailing separator, so a new field must keep its position and separator.
        s_strbuilder.AppendFormat("{0}|", Global.userData.uid);                                         //玩家ID
        s_strbuilder.AppendFormat("{0}|", Global.isGuest ? 1 : 0);                                      //是否游客
        // VIP is 1 only while seconds remain, so 0 or a negative count reports 0.
        s_strbuilder.AppendFormat("{0}|", Global.userData.Vip.LeftSecond <= 0 ? 0 : 1);                //是否vip
        s_strbuilder.AppendFormat("{0}|", Global.islandData.islandId);                                  //岛屿ID
        s_strbuilder.AppendFormat("{0}|", Global.userData.stars);                                       //星级
        s_strbuilder.AppendFormat("{0}|", MyChatMgr.Instance.Sex == SexClassify.Sex.female ? "F" : "M");//性别
        s_strbuilder.AppendFormat("{0}|", (int)optionalData.modules.module1);                           //一级模块ID
        s_strbuilder.AppendFormat("{0}|", (int)optionalData.modules.module2);                           //二级模块ID
        s_strbuilder.AppendFormat("{0}|", (int)optionalData.modules.module3);                           //三级模块ID
        s_strbuilder.AppendFormat("{0}|", (int)optionalData.Action);                                    //上报动作
        s_strbuilder.AppendFormat("{0}|", optionalData.PropId);                                         //道具ID(单个道具或用逗号分割的道具ID组)
        s_strbuilder.AppendFormat("{0}|", optionalData.IconId);                                         //模块图标ID(单个图标或用逗号分割的图标ID组)
        s_strbuilder.AppendFormat("{0}|", optionalData.PropNum);                                        //道具数量
        s_strbuilder.AppendFormat("{0}|", (int)optionalData.OperateType);                               //操作类型
        s_strbuilder.AppendFormat("{0}|", optionalData.OriginalPrice);                                  //金额使用到
        s_strbuilder.AppendFormat("{0}|", optionalData.Price);                                          //金额使用到
        // GiftDetail defaults to an empty string, so the message ends with "|" when no detail is
        // set.
        s_strbuilder.AppendFormat("{0}", optionalData.GiftDetail);                                      //详细礼包信息

        return s_strbuilder.ToString();
    }

    public static WWWForm AddReportField(ReportModules module, WWWForm form = null)
    {
        if (form == null)
        {
            form = new WWWForm();
        }

        // Module IDs go out as enum names, not numbers, unlike the numeric IDs in FormatContent.
        form.AddField("module", module.module1.ToString());
        // Levels equal to none are left out, so a one-level module sends only the module field.
        if (module.module2 != ReportSecondaryModuleID.none)
        {
            form.AddField("subModule", module.module2.ToString());
        }
        if (module.module3 != ReportTernaryModuleID.none)
        {
            form.AddField("thirdModule", module.module3.ToString());
        }

        return form;
    }
}
