/*
 * Builds the attack screen's target lists from the server JSON that the base class keeps as
 * originalJson. A guide target, when present, is put first in the wanted list and left out of its
 * sort. The remaining wanted targets and the revenge targets are parsed from the "revenge" object
 * and sorted with AttackTargetDataComparer. Two extra rewards are read alongside them. The
 * constructor calls its XLua delegate after its own parsing, while RemoveTargetFromWantedList
 * hands control to its delegate instead of running its body.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class AttackInfoData : InteractInfoDataBase
{
    public IslandData wantedGuideIslandData;
    public AttackTargetData wantedGuideTargetData;

    public List<AttackTargetData> wantedTargetList;
    public List<AttackTargetData> revengeTargetList;
    public RewardData attackFriendExtraReward;
    public RewardData attackWantedExtraMoney;

    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate3 __Hitfix0_RemoveTargetFromWantedList;

    public AttackInfoData(JsonData json)
        : base(json)
    {
        wantedTargetList = new List<AttackTargetData>();
        revengeTargetList = new List<AttackTargetData>();

        // Number of leading wanted entries kept out of the sort: 0 normally, 1 once the guide
        // target has been inserted.
        int startIndex = 0;
        //引导的目标
        JsonData wantedGuidetTargetJson = JsonUtils.GetJson(originalJson, "wantGuide");
        if (wantedGuidetTargetJson != null)
        {
            wantedGuideIslandData = new IslandData();
            wantedGuideIslandData.Parse(wantedGuidetTargetJson);

            wantedGuideIslandData.attackTargetType = 3;

            wantedGuideTargetData = new AttackTargetData();
            wantedGuideTargetData.Parse(wantedGuidetTargetJson);
            // The guide target gets type 3, the same type the parsed wanted targets receive below;
            // revenge targets get type 1.
            wantedGuideTargetData.SetType(3);
            wantedGuideTargetData.srcname = Language.GetText("UI.FreeSpins.Boom", true);

            wantedTargetList.Add(wantedGuideTargetData);

            startIndex = 1;
        }


        //悬赏
        JsonData wantedJson = JsonUtils.GetJson(originalJson, "revenge");

        // The wanted array ("tongji") and the revenge array ("list") are both read from the same
        // "revenge" object.
        JsonData[] wantedTargetArr = JsonUtils.GetArray(wantedJson, "tongji");
        for (int i = 0, iMax = wantedTargetArr.Length; i < iMax; i++)
        {
            AttackTargetData wantedTargetData = new AttackTargetData();
            wantedTargetData.Parse(wantedTargetArr[i]);
            wantedTargetData.SetType(3);
            wantedTargetList.Add(wantedTargetData);
        }
        //将引导目标从头部去除，保证排序时不被改动
        wantedTargetList.Sort(startIndex, wantedTargetList.Count - startIndex, new AttackTargetDataComparer());

        //复仇
        JsonData[] revengeTargetArr = JsonUtils.GetArray(wantedJson, "list");
        for (int i = 0, iMax = revengeTargetArr.Length; i < iMax; i++)
        {
            AttackTargetData revengeTargetData = new AttackTargetData();
            revengeTargetData.Parse(revengeTargetArr[i]);
            revengeTargetData.SetType(1);
            revengeTargetList.Add(revengeTargetData);
        }
        revengeTargetList.Sort(new AttackTargetDataComparer());

        attackFriendExtraReward = new RewardData(JsonUtils.GetJson(originalJson, "attackFriendReward"));
        attackWantedExtraMoney = new RewardData(JsonUtils.GetJson(wantedJson, "tongji_reward"));

        // The delegate runs after the C# parsing, so it sees the lists already filled and sorted.
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor.Invoke(this, json);
        }
    }

    /// <summary>
    /// Removes only the first wanted entry whose uid matches, which can be the guide target;
    /// nothing changes when no uid matches. The break right after RemoveAt stops the cached iMax
    /// from indexing past the shortened list.
    /// </summary>
    public void RemoveTargetFromWantedList(int targetUid)
    {
        if (__Hitfix0_RemoveTargetFromWantedList != null)
        {
            __Hitfix0_RemoveTargetFromWantedList.Invoke(this, targetUid);
            return;
        }
        for (int i = 0, iMax = wantedTargetList.Count; i < iMax; i++)
        {
            if (wantedTargetList[i].uid == targetUid)
            {
                wantedTargetList.RemoveAt(i);
                break;
            }
        }
    }
}
