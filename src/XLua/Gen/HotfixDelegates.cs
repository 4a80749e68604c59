/*
 * Declares delegate types tagged with HotfixDelegate, each describing one combination of return
 * type and parameter types rather than one particular method. Parameters are named p0, p1 and so
 * on by position only. Every delegate except Delegate1021 takes object as p0, so 1021 alone fits a
 * call without that leading object. The numbers in the names are ordered as text, not as integers,
 * which is why Delegate101 sits between Delegate1009 and Delegate1010. Return types keep their
 * exact types, such as List<int>, WWWForm or IEnumerator, while many parameters are plain object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace XLua
{
    /// <summary>
    /// The simplest shape here: two objects in, nothing out.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate0(object p0, object p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1(object p0, object p1, bool p2, double p3);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate10(object p0, object p1, object p2, object p3, object p4);

    /// <summary>
    /// Returns a concrete List&lt;int&gt;, which is why System.Collections.Generic is imported.
    /// </summary>
    [HotfixDelegate]
    public delegate List<int> __Gen_Hotfix_Delegate100(object p0);

    /// <summary>
    /// Vector3 here and WWWForm below come from UnityEngine, the reason for that import.
    /// </summary>
    [HotfixDelegate]
    public delegate Vector3 __Gen_Hotfix_Delegate1000(object p0, int p1, int p2);

    [HotfixDelegate]
    public delegate uint __Gen_Hotfix_Delegate1001(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1002(object p0, uint p1, uint p2, object p3);

    /// <summary>
    /// Takes a uint and returns the protobuf action-type enum; Delegate1004 takes the same enum as
    /// its third parameter and returns nothing.
    /// </summary>
    [HotfixDelegate]
    public delegate pb.UnionCompetitionFSyncActionType __Gen_Hotfix_Delegate1003(object p0, uint p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1004(object p0, uint p1, pb.UnionCompetitionFSyncActionType p2);

    [HotfixDelegate]
    public delegate UnionCompetitionFrameTeamRuntime __Gen_Hotfix_Delegate1005(object p0, uint p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1006(object p0, uint p1, long p2, long p3);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1007(object p0, uint p1, uint p2, uint p3);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1008(object p0, uint p1, int p2);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1009(object p0, uint p1, long p2);

    /// <summary>
    /// Returns WWWForm, the UnityEngine form type, with no parameter besides p0.
    /// </summary>
    [HotfixDelegate]
    public delegate WWWForm __Gen_Hotfix_Delegate101(object p0);

    [HotfixDelegate]
    public delegate UnionCompetitionFrameContext __Gen_Hotfix_Delegate1010(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1011(object p0, uint p1, object p2, object p3, object p4, object p5);

    [HotfixDelegate]
    public delegate uint __Gen_Hotfix_Delegate1012(object p0, uint p1, bool p2);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1013(object p0, uint p1, object p2, object p3, object p4);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1014(object p0, uint p1, uint p2, uint p3, object p4);

    /// <summary>
    /// Five parameters whose last, p4, is the protobuf action-type enum, after two uints and an
    /// object.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1015(object p0, uint p1, uint p2, object p3, pb.UnionCompetitionFSyncActionType p4);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1016(object p0, uint p1, object p2);

    [HotfixDelegate]
    public delegate UnionCompetitionFrameTeamRuntime.SimulateForwardData __Gen_Hotfix_Delegate1017(object p0);

    /// <summary>
    /// Takes an int and returns long; Delegate1052 below takes a long instead.
    /// </summary>
    [HotfixDelegate]
    public delegate long __Gen_Hotfix_Delegate1018(object p0, int p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1019(object p0, pb.UnionCompetitionFSyncActionType p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate102(object p0, int p1, int p2);

    [HotfixDelegate]
    public delegate pb.UnionCompetitionFSyncActionType __Gen_Hotfix_Delegate1020(object p0);

    /// <summary>
    /// Starts with uint p0 and a LongPoint and returns a FrameTeamRuntime; Delegate1022 returns the
    /// same type from a single object.
    /// </summary>
    [HotfixDelegate]
    public delegate UnionCompetitionFrameTeamRuntime __Gen_Hotfix_Delegate1021(uint p0, LongPoint p1);

    [HotfixDelegate]
    public delegate UnionCompetitionFrameTeamRuntime __Gen_Hotfix_Delegate1022(object p0);

    [HotfixDelegate]
    public delegate UnionCompetitionFrameTeamRuntime.SimulateForwardData __Gen_Hotfix_Delegate1023(object p0, object p1, long p2, object p3, object p4, object p5);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1024(object p0, long p1, long p2, int p3, int p4, pb.UnionCompetitionFSyncActionType p5);

    /// <summary>
    /// With nine parameters, p0 through p8, this is the widest signature in the file.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1025(object p0, bool p1, uint p2, uint p3, object p4, object p5, object p6, object p7, object p8);

    /// <summary>
    /// Same parameters as Delegate1027; one returns a list of triggers and the other a single
    /// trigger, so they need separate delegate types.
    /// </summary>
    [HotfixDelegate]
    public delegate List<UnionCompetitionFrameTrigger> __Gen_Hotfix_Delegate1026(object p0, UnionCompetitionFrameTrigger.TriggerType p1);

    [HotfixDelegate]
    public delegate UnionCompetitionFrameTrigger __Gen_Hotfix_Delegate1027(object p0, UnionCompetitionFrameTrigger.TriggerType p1);

    [HotfixDelegate]
    public delegate List<UnionCompetitionModelTeam> __Gen_Hotfix_Delegate1028(object p0);

    [HotfixDelegate]
    public delegate UnionCompetitionModelMap __Gen_Hotfix_Delegate1029(object p0);

    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate103(object p0, int p1, int p2);

    [HotfixDelegate]
    public delegate UnionCompetitionModelProcessInfo __Gen_Hotfix_Delegate1030(object p0);

    [HotfixDelegate]
    public delegate UnionCompetitionModelTimer __Gen_Hotfix_Delegate1031(object p0);

    /// <summary>
    /// The only ulong parameter in the file, as p3 after three objects.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1032(object p0, object p1, object p2, ulong p3);

    [HotfixDelegate]
    public delegate uint __Gen_Hotfix_Delegate1033(object p0, object p1, uint p2);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1034(object p0, uint p1, uint p2);

    [HotfixDelegate]
    public delegate List<UnionCompetitionModelTeam> __Gen_Hotfix_Delegate1035(object p0, object p1);

    [HotfixDelegate]
    public delegate List<uint> __Gen_Hotfix_Delegate1036(object p0);

    [HotfixDelegate]
    public delegate UnionCompetitionModelTeam __Gen_Hotfix_Delegate1037(object p0);

    [HotfixDelegate]
    public delegate UnionCompetitionModelTeam __Gen_Hotfix_Delegate1038(object p0, uint p1);

    [HotfixDelegate]
    public delegate pb.UnionCompetitionSettlementNotify __Gen_Hotfix_Delegate1039(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate104(object p0, int p1, bool p2, bool p3);

    /// <summary>
    /// Returns a Dictionary keyed by uint; Delegate1070 uses the same key type for frames.
    /// </summary>
    [HotfixDelegate]
    public delegate Dictionary<uint, pb.UnionCompetitionSettlementTeam> __Gen_Hotfix_Delegate1040(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1041(object p0, pb.EnumUnionCompetitionKickOutReason p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1042(object p0, pb.EnumUnionCompetitionCaptainCommand p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1043(object p0, pb.EnumUnionCompetitionMemberOperation p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1044(object p0, object p1, uint p2, object p3, uint p4);

    [HotfixDelegate]
    public delegate LongPoint __Gen_Hotfix_Delegate1045(object p0);

    /// <summary>
    /// Delegate1046 and Delegate1047 share the parameters (object, long, long) and differ only in
    /// returning long or bool, so each needs its own type.
    /// </summary>
    [HotfixDelegate]
    public delegate long __Gen_Hotfix_Delegate1046(object p0, long p1, long p2);

    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate1047(object p0, long p1, long p2);

    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate1048(object p0, uint p1, uint p2);

    /// <summary>
    /// A method matching this must assign both out parameters p3 and p4 before it returns, as C#
    /// requires for out.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate1049(object p0, float p1, float p2, out uint p3, out uint p4);

    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate105(object p0, int p1);

    /// <summary>
    /// Same shape as Delegate1049 but with long inputs instead of float.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate1050(object p0, long p1, long p2, out uint p3, out uint p4);

    /// <summary>
    /// Takes a LongRect as p2 between two objects and two trailing uints.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1051(object p0, object p1, LongRect p2, uint p3, uint p4);

    [HotfixDelegate]
    public delegate long __Gen_Hotfix_Delegate1052(object p0, long p1);

    [HotfixDelegate]
    public delegate pb.EnumUnionCompetitionRoundType __Gen_Hotfix_Delegate1053(object p0);

    [HotfixDelegate]
    public delegate pb.EnumUnionCompetitionRoundScheduleType __Gen_Hotfix_Delegate1054(object p0);

    /// <summary>
    /// Returns nothing directly; its only result comes back through the out bool p2.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1055(object p0, object p1, out bool p2);

    [HotfixDelegate]
    public delegate UnionCompetitionModelTeamRuntimeInfo __Gen_Hotfix_Delegate1056(object p0);

    [HotfixDelegate]
    public delegate UnionCompetitionModelTeamCaptain __Gen_Hotfix_Delegate1057(object p0);

    [HotfixDelegate]
    public delegate pb.UnionCompetitionTeamBaseInfo __Gen_Hotfix_Delegate1058(object p0);

    [HotfixDelegate]
    public delegate List<UnionCompetitionModelTeamMember> __Gen_Hotfix_Delegate1059(object p0, object p1);

    /// <summary>
    /// Returns IEnumerator, the non-generic interface from System.Collections, which is the one
    /// reason that namespace is imported.
    /// </summary>
    [HotfixDelegate]
    public delegate IEnumerator __Gen_Hotfix_Delegate106(object p0, int p1, int p2);

    [HotfixDelegate]
    public delegate List<UnionCompetitionModelTeamMember> __Gen_Hotfix_Delegate1060(object p0, pb.EnumUnionCompetitionShipSide p1);

    [HotfixDelegate]
    public delegate UnionCompetitionModelTeamMember __Gen_Hotfix_Delegate1061(object p0, uint p1);

    [HotfixDelegate]
    public delegate pb.EnumUnionCompetitionCaptainCommand __Gen_Hotfix_Delegate1062(object p0);

    [HotfixDelegate]
    public delegate pb.UnionCompetitionCaptainCommandNotify __Gen_Hotfix_Delegate1063(object p0);

    [HotfixDelegate]
    public delegate pb.EnumUnionCompetitionShipSide __Gen_Hotfix_Delegate1064(object p0);

    [HotfixDelegate]
    public delegate pb.EnumUnionCompetitionMemberOperationResult __Gen_Hotfix_Delegate1065(object p0);

    /// <summary>
    /// Both results leave through out parameters p1 and p2 as longs, with a void return.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1066(object p0, out long p1, out long p2);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1067(object p0, object p1, int p2, bool p3, object p4);

    /// <summary>
    /// Seven parameters mixing objects, ints and a bool at fixed positions; argument order must
    /// match p0 to p6 exactly.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1068(object p0, object p1, int p2, object p3, int p4, bool p5, object p6);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate1069(object p0, object p1, int p2, object p3, int p4);

    /// <summary>
    /// Takes PuzzleData.RedPointType as p1, kept as that exact type rather than widened to object.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate107(object p0, PuzzleData.RedPointType p1, bool p2);

    /// <summary>
    /// Takes a uint p1 and returns a Dictionary of pb.FSyncFrame values keyed by uint.
    /// </summary>
    [HotfixDelegate]
    public delegate Dictionary<uint, pb.FSyncFrame> __Gen_Hotfix_Delegate1070(object p0, uint p1);

    [HotfixDelegate]
    public delegate pb.FSyncFrame __Gen_Hotfix_Delegate1071(object p0);

    /// <summary>
    /// Returns a list of pb.FSyncFrameSegment from the object alone.
    /// </summary>
    [HotfixDelegate]
    public delegate List<pb.FSyncFrameSegment> __Gen_Hotfix_Delegate1072(object p0);
}
