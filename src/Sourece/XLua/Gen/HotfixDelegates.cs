/*
 * Declares delegate types marked [HotfixDelegate], each one fixed call signature that xLua's
 * hotfix support can use to route a patched C# method to a Lua function. The types hold no state
 * and call nothing; they only pin down parameter and return types. Most signatures begin with an
 * object p0, and most reference-type arguments are written as object. Value types such as int,
 * float, long, bool, enums, Vector3, Color, DateTime and TimeSpan keep their own types. Return
 * types are kept concrete, from primitives up to generic lists and dictionaries. A method fits a
 * delegate only if its slots have the same types in the same order, so near-identical shapes still
 * need separate delegates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace XLua
{
    /// <summary>
    /// Six object slots and no result: every argument, including p0, crosses as object, so this one
    /// shape fits any void call whose six values are all passed as object.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate9(object p0, object p1, object p2, object p3, object p4, object p5);

    /// <summary>
    /// Differs from the next delegate only in an int second slot where that one has a float; the
    /// two cannot stand in for each other.
    /// </summary>
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate89(object p0, int p1);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate90(object p0, float p1);

    /// <summary>
    /// Both this and the next delegate return ActivityItem; they differ only in taking two or three
    /// object slots, and that count alone makes them distinct types.
    /// </summary>
    [HotfixDelegate]
    public delegate ActivityItem __Gen_Hotfix_Delegate91(object p0, object p1);

    [HotfixDelegate]
    public delegate ActivityItem __Gen_Hotfix_Delegate92(object p0, object p1, object p2);

    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate93(object p0, object p1);

    /// <summary>
    /// Returns an IEnumerator to the caller rather than a finished value; the int here and the
    /// float in the next delegate again make two separate types.
    /// </summary>
    [HotfixDelegate]
    public delegate IEnumerator __Gen_Hotfix_Delegate94(object p0, int p1);

    [HotfixDelegate]
    public delegate IEnumerator __Gen_Hotfix_Delegate95(object p0, float p1);

    /// <summary>
    /// Takes nothing at all, not even a leading object, and returns bool.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate96();

    /// <summary>
    /// The second slot is a 64-bit long, so a value such as 5000000000, beyond the int range of
    /// about 2.1 billion, passes without truncation.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate97(object p0, long p1);

    /// <summary>
    /// Returns the TimeSpan struct by value, not as a boxed object.
    /// </summary>
    [HotfixDelegate]
    public delegate TimeSpan __Gen_Hotfix_Delegate98(object p0);

    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate99(object p0, FriendType p1);

    /// <summary>
    /// The third slot is a nested enum, named through its declaring type RelationData.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate885(object p0, int p1, RelationData.inviteStatus p2);

    /// <summary>
    /// Mixes object, int, object and bool; reordering any of these slots would give a signature
    /// this delegate does not fit.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate886(object p0, int p1, object p2, bool p3);

    [HotfixDelegate]
    public delegate PayCumulationData __Gen_Hotfix_Delegate887(object p0, int p1);

    [HotfixDelegate]
    public delegate ActivityData __Gen_Hotfix_Delegate888(object p0);

    /// <summary>
    /// This and the next two delegates return AnimationCurve: one takes object and PopupType, one
    /// object alone, and one PopupType alone with no leading object.
    /// </summary>
    [HotfixDelegate]
    public delegate AnimationCurve __Gen_Hotfix_Delegate889(object p0, PopupType p1);

    [HotfixDelegate]
    public delegate AnimationCurve __Gen_Hotfix_Delegate890(object p0);

    [HotfixDelegate]
    public delegate AnimationCurve __Gen_Hotfix_Delegate891(PopupType p0);

    [HotfixDelegate]
    public delegate CanvasGroup __Gen_Hotfix_Delegate892(object p0);

    /// <summary>
    /// Returns PopupMgr and takes no arguments.
    /// </summary>
    [HotfixDelegate]
    public delegate PopupMgr __Gen_Hotfix_Delegate893();

    [HotfixDelegate]
    public delegate EventTriggerListener __Gen_Hotfix_Delegate894(object p0);

    [HotfixDelegate]
    public delegate RaycastHelper __Gen_Hotfix_Delegate895(object p0);

    [HotfixDelegate]
    public delegate NotificationContext __Gen_Hotfix_Delegate896();

    /// <summary>
    /// A single float and no leading object slot.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate897(float p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate898(object p0, StarUpRewardStatus p1);

    [HotfixDelegate]
    public delegate DataCDTime __Gen_Hotfix_Delegate899(object p0);

    /// <summary>
    /// Starts with the nested enum PayController.resultType instead of an object.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate900(PayController.resultType p0, object p1);

    [HotfixDelegate]
    public delegate PaymentData __Gen_Hotfix_Delegate901();

    /// <summary>
    /// The second slot stays a typed string[] rather than object, so the array arrives with its
    /// element type intact.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate902(object p0, string[] p1);

    /// <summary>
    /// Generic results are spelled out in full; the next delegate returns a dictionary that maps
    /// each string key to a List&lt;ShopListItem&gt;.
    /// </summary>
    [HotfixDelegate]
    public delegate List<ShopListItem> __Gen_Hotfix_Delegate903(object p0, object p1);

    [HotfixDelegate]
    public delegate Dictionary<string, List<ShopListItem>> __Gen_Hotfix_Delegate904(object p0, object p1);

    [HotfixDelegate]
    public delegate List<ShopListItem> __Gen_Hotfix_Delegate905(object p0);

    /// <summary>
    /// Delegates 906 to 909 all return ShopListItem but take object, int, long or nothing; each is
    /// its own type and none can be passed where another is expected.
    /// </summary>
    [HotfixDelegate]
    public delegate ShopListItem __Gen_Hotfix_Delegate906(object p0);

    [HotfixDelegate]
    public delegate ShopListItem __Gen_Hotfix_Delegate907(int p0);

    [HotfixDelegate]
    public delegate ShopListItem __Gen_Hotfix_Delegate908(long p0);

    [HotfixDelegate]
    public delegate ShopListItem __Gen_Hotfix_Delegate909();

    /// <summary>
    /// Order here is long, object, int; a signature with the same types in a different order does
    /// not fit.
    /// </summary>
    [HotfixDelegate]
    public delegate ShopListItem __Gen_Hotfix_Delegate910(long p0, object p1, int p2);

    [HotfixDelegate]
    public delegate HTTPOperation __Gen_Hotfix_Delegate911(object p0, object p1, int p2);

    [HotfixDelegate]
    public delegate WWWForm __Gen_Hotfix_Delegate912(object p0, int p1);

    /// <summary>
    /// Returns IEnumerator and leads with an int rather than an object.
    /// </summary>
    [HotfixDelegate]
    public delegate IEnumerator __Gen_Hotfix_Delegate913(int p0, object p1, object p2, int p3);

    [HotfixDelegate]
    public delegate ShopType __Gen_Hotfix_Delegate914(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate915(object p0, ShopType p1);

    [HotfixDelegate]
    public delegate ReportModules __Gen_Hotfix_Delegate916(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate917(object p0, ShopType p1, long p2);

    /// <summary>
    /// Vector3 is a struct, so it is passed by value in the first slot.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate918(Vector3 p0, object p1);

    [HotfixDelegate]
    public delegate VIPMgr __Gen_Hotfix_Delegate919();

    /// <summary>
    /// Leads with the nested enum VIPMgr.Source, followed by a float.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate920(VIPMgr.Source p0, float p1);

    /// <summary>
    /// The delegates from here to 926 all take an object plus a WinID; they differ in what follows
    /// and in the result: UIWin, List&lt;UIWin&gt;, bool, void or IEnumerator.
    /// </summary>
    [HotfixDelegate]
    public delegate UIWin __Gen_Hotfix_Delegate921(object p0, WinID p1);

    [HotfixDelegate]
    public delegate List<UIWin> __Gen_Hotfix_Delegate922(object p0, WinID p1);

    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate923(object p0, WinID p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate924(object p0, WinID p1, object p2);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate925(object p0, WinID p1);

    [HotfixDelegate]
    public delegate IEnumerator __Gen_Hotfix_Delegate926(object p0, WinID p1, object p2, object p3);

    [HotfixDelegate]
    public delegate UnionHandleType __Gen_Hotfix_Delegate927(object p0);

    [HotfixDelegate]
    public delegate HandleSourceType __Gen_Hotfix_Delegate928(object p0);

    [HotfixDelegate]
    public delegate UnionMemberType __Gen_Hotfix_Delegate929(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate930(object p0, UnionMemberType p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate931(object p0, int p1, UnionMemberType p2);

    [HotfixDelegate]
    public delegate UnionHandleProxy __Gen_Hotfix_Delegate932();

    /// <summary>
    /// The UnionHandleType enum sits between two object slots, so its position matters for
    /// matching.
    /// </summary>
    [HotfixDelegate]
    public delegate UnionHandleBase __Gen_Hotfix_Delegate933(object p0, UnionHandleType p1, object p2);

    [HotfixDelegate]
    public delegate UnionHandleBase __Gen_Hotfix_Delegate934(object p0, object p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate935(object p0, UnionHandleType p1, object p2);

    /// <summary>
    /// Color is a struct passed by value in the second slot.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate936(object p0, Color p1);

    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate937(object p0, UnionMemberType p1);

    [HotfixDelegate]
    public delegate PositionProxy __Gen_Hotfix_Delegate938();

    [HotfixDelegate]
    public delegate PositionBase __Gen_Hotfix_Delegate939(object p0, UnionMemberType p1);

    [HotfixDelegate]
    public delegate List<ApplyUnionInfo> __Gen_Hotfix_Delegate940(object p0);

    [HotfixDelegate]
    public delegate List<ApplyUnionInfo> __Gen_Hotfix_Delegate941(object p0, object p1);

    /// <summary>
    /// Return type is written with its namespace, pb.FamilyLevelConfig.
    /// </summary>
    [HotfixDelegate]
    public delegate pb.FamilyLevelConfig __Gen_Hotfix_Delegate942(object p0, int p1);

    [HotfixDelegate]
    public delegate List<UnionMemberData> __Gen_Hotfix_Delegate943(object p0, object p1, bool p2);

    [HotfixDelegate]
    public delegate HandleInfoBase __Gen_Hotfix_Delegate944(object p0);

    [HotfixDelegate]
    public delegate UnionMemberData __Gen_Hotfix_Delegate945(object p0, int p1);

    [HotfixDelegate]
    public delegate List<UnionMemberData> __Gen_Hotfix_Delegate946(object p0);

    [HotfixDelegate]
    public delegate UnionInfoData __Gen_Hotfix_Delegate947(object p0);

    [HotfixDelegate]
    public delegate UnionMemberData __Gen_Hotfix_Delegate948(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate949(object p0, UnionLogType p1, object p2);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate950(object p0, UnionLogType p1, object p2);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate951(object p0, UnionLogType p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate952(object p0, LookIslandType p1, object p2);

    [HotfixDelegate]
    public delegate UnionModel __Gen_Hotfix_Delegate953(object p0);

    [HotfixDelegate]
    public delegate PositionBase __Gen_Hotfix_Delegate954(object p0);

    /// <summary>
    /// Returns a DateTime from one object; the next delegate takes an object and a DateTime and
    /// returns nothing.
    /// </summary>
    [HotfixDelegate]
    public delegate DateTime __Gen_Hotfix_Delegate955(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate956(object p0, DateTime p1);

    [HotfixDelegate]
    public delegate UnionApplyType __Gen_Hotfix_Delegate957(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate958(object p0, UnionApplyType p1);

    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate959(object p0, UnionApplyType p1);

    [HotfixDelegate]
    public delegate UnionApply __Gen_Hotfix_Delegate960(object p0);

    [HotfixDelegate]
    public delegate UnionInformation __Gen_Hotfix_Delegate961(object p0);

    [HotfixDelegate]
    public delegate UnionBackReward __Gen_Hotfix_Delegate962(object p0);

    [HotfixDelegate]
    public delegate UnionPastRankInfo __Gen_Hotfix_Delegate963(object p0);

    [HotfixDelegate]
    public delegate UnionRank __Gen_Hotfix_Delegate964(object p0);

    [HotfixDelegate]
    public delegate UnionCreateModfiy __Gen_Hotfix_Delegate965(object p0);

    [HotfixDelegate]
    public delegate UnionSign __Gen_Hotfix_Delegate966(object p0);

    [HotfixDelegate]
    public delegate UnionRecruit __Gen_Hotfix_Delegate967(object p0);

    [HotfixDelegate]
    public delegate UnionLevelUp __Gen_Hotfix_Delegate968(object p0);

    /// <summary>
    /// Returns int from an object, a bool and an int.
    /// </summary>
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate969(object p0, bool p1, int p2);

    [HotfixDelegate]
    public delegate List<UnionInfoData> __Gen_Hotfix_Delegate970(object p0, object p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate971(object p0, UnionRedType p1, bool p2);

    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate972(object p0, UnionRedType p1);

    /// <summary>
    /// Starts with two ints; the next delegate starts with one int followed by an object and a
    /// bool.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate973(int p0, int p1, object p2);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate974(int p0, object p1, bool p2);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate975(object p0, UnionMaterailType p1, int p2);

    [HotfixDelegate]
    public delegate List<UnionMaterailItemData> __Gen_Hotfix_Delegate976(object p0);

    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate977(object p0, UnionMaterailType p1);

    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate978(object p0, UnionMaterailType p1, object p2);

    [HotfixDelegate]
    public delegate UnionMaterailData __Gen_Hotfix_Delegate979(object p0);

    [HotfixDelegate]
    public delegate List<UnionTaskInfoData> __Gen_Hotfix_Delegate980(object p0);

    [HotfixDelegate]
    public delegate UnionMaterailData __Gen_Hotfix_Delegate981(object p0, int p1);

    [HotfixDelegate]
    public delegate List<UnionMaterailItemData> __Gen_Hotfix_Delegate982(object p0, object p1);

    [HotfixDelegate]
    public delegate UnionUIManager __Gen_Hotfix_Delegate983();

    [HotfixDelegate]
    public delegate UnionMaterailType __Gen_Hotfix_Delegate984(object p0, object p1);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate985(object p0, UnionMaterailType p1);

    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate986(object p0, UnionApproveType p1);

    [HotfixDelegate]
    public delegate UnionApproveType __Gen_Hotfix_Delegate987(object p0, int p1);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate988(object p0, UnionMemberType p1);

    [HotfixDelegate]
    public delegate Sprite __Gen_Hotfix_Delegate989(object p0, UnionMemberType p1);

    [HotfixDelegate]
    public delegate DateTime __Gen_Hotfix_Delegate990(object p0, object p1);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate991(object p0, UnionApproveType p1);

    /// <summary>
    /// Returns Transform; the next two delegates also return Transform but take object with one
    /// int, or object with two ints.
    /// </summary>
    [HotfixDelegate]
    public delegate Transform __Gen_Hotfix_Delegate992(object p0, object p1, object p2);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate993(object p0, UnionApproveType p1, int p2);

    [HotfixDelegate]
    public delegate Transform __Gen_Hotfix_Delegate994(object p0, int p1);

    [HotfixDelegate]
    public delegate Transform __Gen_Hotfix_Delegate995(object p0, int p1, int p2);

    /// <summary>
    /// Six slots whose types run object, object, int, int, bool, int.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate996(object p0, object p1, int p2, int p3, bool p4, int p5);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate997(object p0, object p1, UnionMemberType p2);

    /// <summary>
    /// Six slots mixing objects, bools and an int; the two bools sit third and last.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate998(object p0, object p1, bool p2, int p3, object p4, bool p5);

    /// <summary>
    /// Returns Sprite from two objects and an int.
    /// </summary>
    [HotfixDelegate]
    public delegate Sprite __Gen_Hotfix_Delegate999(object p0, object p1, int p2);
}
