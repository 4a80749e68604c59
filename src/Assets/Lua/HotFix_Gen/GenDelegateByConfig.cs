/*
 * Declares delegate types in the XLua namespace, each tagged with HotfixDelegateAttribute, that
 * fix the call shapes through which a hotfixed C# method can be routed to a script handler.
 * Parameters of reference type are reduced to object. Primitives, enums, structs such as
 * UnityEngine.Vector2 and Vector3, and ref or out slots keep their exact types. Return types are
 * spelled out in full. Because of the reduction, any methods whose signatures reduce to the same
 * shape can share one delegate type. The types hold no state and call nothing; they only fix the
 * parameter list and the return type a handler must match.
 */
using System;
using System.Collections.Generic;
namespace XLua
{
    //for Hotfix
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate2(object p0);
    /// <summary>
    /// Eight object slots with no result. In xLua's hotfix convention, an instance method passes
    /// its instance in the leading object slot, so this shape fits an instance method with seven
    /// reference arguments. It also fits a static method with eight. Adding a ninth argument, or
    /// turning any slot into a value type, needs a different delegate.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate11(object p0, object p1, object p2, object p3, object p4, object p5, object p6, object p7);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate12(object p0, object p1, object p2, object p3);
    /// <summary>
    /// Nothing in and nothing out. With no leading object there is no slot for an instance, so
    /// under the convention above only a parameterless static void method reduces to this shape.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate13();
    /// <summary>
    /// The bool comes first and the object second. Slots are matched by position, so a method
    /// taking (object, bool) reduces to a different shape and cannot use this type.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate14(bool p0, object p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate15(object p0, object p1, object p2, bool p3);
    /// <summary>
    /// The two parameters are reduced to object, but the return stays UnityEngine.WWWForm. A
    /// handler must therefore hand back that exact type rather than an object the caller would have
    /// to cast. The same two inputs returning an IEnumerator need the separate type that follows.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate UnityEngine.WWWForm __Gen_Hotfix_Delegate16(object p0, object p1);
    /// <summary>
    /// Returning System.Collections.IEnumerator fits Unity coroutine bodies. A replacement handler
    /// must produce an enumerator of its own, and whoever runs the coroutine iterates that
    /// enumerator.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate17(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate18();
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate19(bool p0);
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate20(object p0);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate21(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate22(object p0, object p1, object p2);
    /// <summary>
    /// An enum parameter keeps its own type instead of object, so its value arrives without boxing.
    /// A method with an int, or with a different enum, in the same slot reduces to another shape.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate23(object p0, TencentShareType p1, object p2, object p3);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate24(object p0, TencentShareType p1, object p2, object p3, object p4);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate25(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate26(object p0, TencentShareType p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate27(object p0, TencentShareType p1);
    /// <summary>
    /// Unsigned parameters such as uint stay typed. A method taking (object, int) would not fit
    /// here, even though int and uint are both 32 bits, because delegate parameter types must match
    /// exactly.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate pb.FSyncFrame __Gen_Hotfix_Delegate1073(object p0, uint p1);
    [HotfixDelegateAttribute]
    public delegate pb.CmdId __Gen_Hotfix_Delegate1074(object p0);
    /// <summary>
    /// There is no leading object, so the enum is the only input. The result is a System.Type,
    /// meaning the handler returns a type object rather than an instance.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate System.Type __Gen_Hotfix_Delegate1075(pb.CmdId p0);
    [HotfixDelegateAttribute]
    public delegate ushort __Gen_Hotfix_Delegate1076(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate1077(object p0, ushort p1);
    [HotfixDelegateAttribute]
    public delegate PtlHeader __Gen_Hotfix_Delegate1078(object p0);
    [HotfixDelegateAttribute]
    public delegate ProtoBuf.IExtensible __Gen_Hotfix_Delegate1079(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate108(object p0, object p1, bool p2);
    /// <summary>
    /// Matching goes slot by slot: object, pb.CmdId, uint, bool, object. Swapping any two typed
    /// slots gives a different delegate, while the two object slots accept any reference types.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate PtlPackage __Gen_Hotfix_Delegate1080(object p0, pb.CmdId p1, uint p2, bool p3, object p4);
    /// <summary>
    /// Arrays are reference types, yet in the return position they are written out, here as byte[].
    /// The other array returns further down follow the same rule.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate byte[] __Gen_Hotfix_Delegate1081(object p0, bool p1, object p2);
    [HotfixDelegateAttribute]
    public delegate PtlHeader __Gen_Hotfix_Delegate1082(object p0, pb.CmdId p1, uint p2);
    /// <summary>
    /// A value goes in and a value comes out, with no object slot. ushort here and uint in the next
    /// type are separate shapes, and neither side of the call boxes.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate ushort __Gen_Hotfix_Delegate1083(ushort p0);
    [HotfixDelegateAttribute]
    public delegate uint __Gen_Hotfix_Delegate1084(uint p0);
    [HotfixDelegateAttribute]
    public delegate UnionCompetitionSceneShipManager __Gen_Hotfix_Delegate1085(object p0);
    /// <summary>
    /// Four long slots after the object. long is a distinct value type from int, so a method taking
    /// ints in these positions would need its own delegate.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate1086(object p0, long p1, long p2, long p3, long p4);
    [HotfixDelegateAttribute]
    public delegate UnionCompetitionSceneShip __Gen_Hotfix_Delegate1087(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate1088(object p0, long p1, long p2);
    [HotfixDelegateAttribute]
    public delegate UnionCompetitionSceneShip __Gen_Hotfix_Delegate1089(object p0, uint p1);
    /// <summary>
    /// A coroutine shape taking an int and a bool after the object. The order matters: (object,
    /// bool, int) would be a separate type.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate109(object p0, int p1, bool p2);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate1090(object p0, int p1, object p2, float p3, float p4);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate1091(object p0, object p1, bool p2, float p3);
    [HotfixDelegateAttribute]
    public delegate pb.EnumUnionCompetitionMemberOperation __Gen_Hotfix_Delegate1092(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate1093(object p0, pb.EnumUnionCompetitionMemberOperationResult p1);
    [HotfixDelegateAttribute]
    public delegate pb.EnumUnionCompetitionMemberOperation __Gen_Hotfix_Delegate1094(object p0, pb.EnumUnionCompetitionShipSide p1);
    [HotfixDelegateAttribute]
    public delegate UIUnionCompetitionOrderItem __Gen_Hotfix_Delegate1095(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate1096(object p0, pb.EnumUnionCompetitionRoundType p1);
    [HotfixDelegateAttribute]
    public delegate WheelDestinyType __Gen_Hotfix_Delegate1097(object p0);
    /// <summary>
    /// The return type is an array of a project type. The handler must supply a
    /// SuperWheelItemData[] itself; an object[] would not convert.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate SuperWheelItemData[] __Gen_Hotfix_Delegate1098(object p0);
    [HotfixDelegateAttribute]
    public delegate SuperWheelItemData __Gen_Hotfix_Delegate1099(object p0, int p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate110(object p0, int p1, bool p2);
    /// <summary>
    /// A closed generic type is also spelled out in full as the return. The handler must return
    /// exactly Dictionary&lt;int, SuperWheelItemData[]&gt;, since a dictionary with other type
    /// arguments is a different type and would not fit.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate System.Collections.Generic.Dictionary<int, SuperWheelItemData[]> __Gen_Hotfix_Delegate1100(object p0, object p1);
    /// <summary>
    /// No inputs and a typed result. With no leading object this reduces from a static getter or
    /// static method returning Wheel.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate Wheel __Gen_Hotfix_Delegate1101();
    [HotfixDelegateAttribute]
    public delegate WheelData __Gen_Hotfix_Delegate1102(object p0);
    [HotfixDelegateAttribute]
    public delegate WheelRotate __Gen_Hotfix_Delegate1103(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate1104(object p0, object p1, long p2, int p3);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate1105(WheelType p0);
    /// <summary>
    /// The ref bool in p3 lets the handler write a bool back into the caller's own variable, and
    /// the caller sees whatever value p3 holds after the call. A ref slot must match the variable's
    /// type exactly, so it cannot be reduced to object the way p0 to p2 are.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate1106(object p0, object p1, object p2, ref bool p3);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate1107(object p0, int p1, object p2, int p3);
    [HotfixDelegateAttribute]
    public delegate WheelType __Gen_Hotfix_Delegate1108();
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate1109(object p0, WheelType p1);
    /// <summary>
    /// A string result computed from two ints after the object. string is a reference type, but as
    /// a return it keeps its name like every other return type here.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate111(object p0, int p1, int p2);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate1110(object p0, bool p1, int p2, long p3);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate1111(object p0, long p1, object p2);
    [HotfixDelegateAttribute]
    public delegate WheelButton __Gen_Hotfix_Delegate1112();
    [HotfixDelegateAttribute]
    public delegate WheelAutoPlay __Gen_Hotfix_Delegate1113(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate1114(object p0, int p1, int p2, bool p3);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate1115(object p0, int p1, int p2, bool p3);
    /// <summary>
    /// An enum sits between object slots. Position decides the match, so WheelType must be the
    /// second argument for a method to reduce to this shape.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate1116(object p0, WheelType p1, object p2, object p3, bool p4);
    [HotfixDelegateAttribute]
    public delegate WheelItem[] __Gen_Hotfix_Delegate1117(object p0, WheelType p1, int p2, object p3);
    [HotfixDelegateAttribute]
    public delegate WheelItem __Gen_Hotfix_Delegate1118(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate WheelItem __Gen_Hotfix_Delegate1119(object p0);
    /// <summary>
    /// A Unity component type as the return. The handler returns the RectTransform reference
    /// directly.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate UnityEngine.RectTransform __Gen_Hotfix_Delegate112(object p0);
    [HotfixDelegateAttribute]
    public delegate WheelLocalizationText __Gen_Hotfix_Delegate1120(object p0, int p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate1121(object p0, int p1, long p2);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.UI.Text __Gen_Hotfix_Delegate1122(object p0);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.UI.Shadow __Gen_Hotfix_Delegate1123(object p0);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.UI.Outline __Gen_Hotfix_Delegate1124(object p0);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate1125(object p0, object p1, object p2, int p3, float p4);
    /// <summary>
    /// The trailing int and bool stay typed, and the result is an AssetBundleOperation. The related
    /// shape in Delegate172 swaps the int for an object, which makes it a different type.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate AssetBundleOperation __Gen_Hotfix_Delegate1126(object p0, int p1, bool p2);
    [HotfixDelegateAttribute]
    public delegate pb.WheelFilesConfig __Gen_Hotfix_Delegate1127(object p0, int p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate113(object p0, object p1, bool p2, object p3, bool p4);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate114(object p0, object p1, long p2, object p3);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate115(bool p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate116(object p0, object p1, bool p2, object p3);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate117(object p0, object p1, bool p2, object p3);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate118(object p0, bool p1, object p2, object p3, object p4);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate119(object p0, bool p1, object p2, object p3);
    /// <summary>
    /// A float stays typed and is passed by value. float and double are separate types, so a double
    /// parameter would need another delegate.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate120(object p0, float p1);
    /// <summary>
    /// A long result from two object inputs. Returning int instead would be a separate shape, since
    /// return types must match exactly as well.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate long __Gen_Hotfix_Delegate121(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate122(object p0, bool p1, object p2);
    /// <summary>
    /// A nested enum such as UITaskCenter.TabType is named through its outer class. It is still a
    /// value type, so its slot stays typed.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate123(object p0, UITaskCenter.TabType p1);
    [HotfixDelegateAttribute]
    public delegate UITaskCenter.TabType __Gen_Hotfix_Delegate124(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate125(object p0, MyChatMgr.RoomType p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate126(object p0, MyChatMgr.RoomType p1, object p2);
    /// <summary>
    /// A library type, LitJson.JsonData, is written out in the return position, while the single
    /// input is reduced to object.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate LitJson.JsonData __Gen_Hotfix_Delegate127(object p0);
    [HotfixDelegateAttribute]
    public delegate ExtraInfo __Gen_Hotfix_Delegate128(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate ExtraChatType __Gen_Hotfix_Delegate129(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate130(object p0, ExtraChatType p1);
    [HotfixDelegateAttribute]
    public delegate CarnivalBombData __Gen_Hotfix_Delegate131(object p0);
    [HotfixDelegateAttribute]
    public delegate UnionApproveType __Gen_Hotfix_Delegate132(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate133(object p0, UnionApproveType p1);
    [HotfixDelegateAttribute]
    public delegate AngryBirdContext __Gen_Hotfix_Delegate134();
    [HotfixDelegateAttribute]
    public delegate AngryBirdData __Gen_Hotfix_Delegate135(object p0);
    [HotfixDelegateAttribute]
    public delegate AngryBirdView __Gen_Hotfix_Delegate136(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate137(object p0, JumpFormType p1);
    [HotfixDelegateAttribute]
    public delegate WindbellData __Gen_Hotfix_Delegate138(object p0);
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate139(object p0, int p1, int p2);
    [HotfixDelegateAttribute]
    public delegate ActivityMultipleInfo __Gen_Hotfix_Delegate140(object p0);
    /// <summary>
    /// Three object inputs and a bool[] result. The array of value types is returned as one
    /// reference, and the caller receives the handler's array itself.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate bool[] __Gen_Hotfix_Delegate141(object p0, object p1, object p2);
    [HotfixDelegateAttribute]
    public delegate int[] __Gen_Hotfix_Delegate142(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate143(object p0, object p1, int p2, int p3);
    /// <summary>
    /// Unity structs such as UnityEngine.Vector3 are value types. They stay typed both as returns
    /// and as parameters instead of being boxed into object, and the handler returns the struct by
    /// value.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate144(object p0, float p1);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate145(object p0, float p1);
    [HotfixDelegateAttribute]
    public delegate float __Gen_Hotfix_Delegate146(object p0, float p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate147(object p0, object p1, object p2);
    [HotfixDelegateAttribute]
    public delegate FriendData __Gen_Hotfix_Delegate148(object p0);
    [HotfixDelegateAttribute]
    public delegate NickAndIconsUtil.NickInfo __Gen_Hotfix_Delegate149(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate150(JumpFormType p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate151(object p0, bool p1, bool p2);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate152(object p0, object p1, float p2);
    /// <summary>
    /// A Vector2 and a float follow two object slots. Both are value types, so they reach the
    /// handler unboxed.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate153(object p0, object p1, UnityEngine.Vector2 p2, float p3);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate154(object p0, long p1, UnityEngine.Vector2 p2);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate155(object p0, object p1, int p2, UnityEngine.Vector2 p3);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate156(object p0, int p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate157(object p0, int p1, UnityEngine.Vector2 p2);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate158(object p0, object p1, float p2);
    [HotfixDelegateAttribute]
    public delegate AngryBirdContext __Gen_Hotfix_Delegate159(object p0);
    [HotfixDelegateAttribute]
    public delegate PropertyDialogContext __Gen_Hotfix_Delegate160();
    [HotfixDelegateAttribute]
    public delegate PropertyDialogPanel __Gen_Hotfix_Delegate161();
    [HotfixDelegateAttribute]
    public delegate PropertyDialogContext __Gen_Hotfix_Delegate162(object p0);
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate163(object p0, float p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate164(object p0, bool p1, bool p2, int p3, UnityEngine.Vector2 p4);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate165(object p0, bool p1, int p2, UnityEngine.Vector2 p3);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate166(object p0, UnityEngine.Vector2 p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate167(object p0, UnityEngine.Vector2 p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate168(object p0, bool p1, float p2);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate169(object p0, int p1, float p2);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate170(object p0, int p1);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.AssetBundle __Gen_Hotfix_Delegate171(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate AssetBundleOperation __Gen_Hotfix_Delegate172(object p0, object p1, bool p2);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.AssetBundle __Gen_Hotfix_Delegate173(object p0, object p1, bool p2);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate174(object p0, object p1, object p2, bool p3);
    /// <summary>
    /// A static-looking shape: an int goes in and a typed asset comes out, with no instance slot.
    /// The next two types differ only in their return type, and that alone makes each a separate
    /// delegate.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate IslandAsset __Gen_Hotfix_Delegate175(int p0);
    [HotfixDelegateAttribute]
    public delegate SceneAsset __Gen_Hotfix_Delegate176(int p0);
    [HotfixDelegateAttribute]
    public delegate MapAerialViewAsset __Gen_Hotfix_Delegate177(int p0);
    /// <summary>
    /// An int in and a bool out, with no object slot.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate178(int p0);
    /// <summary>
    /// Nothing in and an int out. This is the simplest typed-return shape with no instance slot.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate179();
    [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate180(int p0);
    [HotfixDelegateAttribute]
    public delegate AssetBundleLoader __Gen_Hotfix_Delegate181();
    [HotfixDelegateAttribute]
    public delegate AssetBundleOperation __Gen_Hotfix_Delegate182(object p0);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.AssetBundle __Gen_Hotfix_Delegate183(object p0);
    /// <summary>
    /// Unlike every other type here, this one returns plain object. One object comes in and one
    /// goes out, so it fits a method that itself returns object.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate object __Gen_Hotfix_Delegate184(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate185(object p0, UIAssistant.Scene p1);
    [HotfixDelegateAttribute]
    public delegate Island __Gen_Hotfix_Delegate186(object p0);
    [HotfixDelegateAttribute]
    public delegate AttackCannon __Gen_Hotfix_Delegate187(object p0);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate188(object p0, bool p1, object p2);
    /// <summary>
    /// There are five out parameters. C# requires the handler to assign every one of p1 to p5
    /// before it returns normally, and the caller reads all five afterwards. A handler that
    /// computes only some of them must still write values to the rest.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate189(object p0, out UnityEngine.Vector3 p1, out UnityEngine.Vector3 p2, out UnityEngine.Vector3 p3, out float p4, out float p5);
    /// <summary>
    /// Two Vector3 values are passed by value after the object, so changes the handler makes to p1
    /// or p2 are not seen by the caller.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate190(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate191(object p0, UnityEngine.Vector3 p1, float p2);
    [HotfixDelegateAttribute]
    public delegate GameAssetRequest __Gen_Hotfix_Delegate192(object p0);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate193(object p0, object p1);
    [HotfixDelegateAttribute]
    public delegate AttackController __Gen_Hotfix_Delegate194();
    [HotfixDelegateAttribute]
    public delegate IslandData __Gen_Hotfix_Delegate195(object p0);
    [HotfixDelegateAttribute]
    public delegate AttackStatus __Gen_Hotfix_Delegate196(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate197(object p0, AttackStatus p1);
    [HotfixDelegateAttribute]
    public delegate ConfirmParms __Gen_Hotfix_Delegate198(object p0);
    [HotfixDelegateAttribute]
    public delegate AttackFriendActivityConfigItem __Gen_Hotfix_Delegate199(object p0);
    [HotfixDelegateAttribute]
    public delegate IslandLoading __Gen_Hotfix_Delegate200(object p0);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate201(object p0, object p1, int p2, object p3);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.WWWForm __Gen_Hotfix_Delegate202(object p0, object p1, int p2);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate203(object p0, object p1, bool p2);
    [HotfixDelegateAttribute]
    public delegate EmojiStatus __Gen_Hotfix_Delegate204(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate205(object p0, object p1, InteractType p2, object p3, int p4);
    [HotfixDelegateAttribute]
    public delegate BombAttackController __Gen_Hotfix_Delegate206();
    [HotfixDelegateAttribute]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate207(object p0, FriendHelpType p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate208(object p0, FriendHelpActionStage p1);
    [HotfixDelegateAttribute]
    public delegate FriendHelpFailType __Gen_Hotfix_Delegate209(object p0);
    [HotfixDelegateAttribute]
    public delegate FriendHelpType __Gen_Hotfix_Delegate210(object p0);
    [HotfixDelegateAttribute]
    public delegate string __Gen_Hotfix_Delegate211(object p0, object p1, int p2);
    [HotfixDelegateAttribute]
    public delegate FriendHelpType __Gen_Hotfix_Delegate212(object p0, int p1);
    /// <summary>
    /// Two values of the same enum go in and an int comes out, with no leading object.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate213(FriendHelpType p0, FriendHelpType p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate214(object p0, object p1, InteractType p2, object p3);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate215(object p0, FriendHelpActionStage p1, object p2);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate216(object p0, object p1, object p2, InteractType p3);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate217(object p0, object p1, object p2, InteractType p3, int p4);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate218(object p0, object p1, InteractType p2, int p3);
    [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate219(object p0, bool p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate220(int p0, int p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate221(int p0);
    /// <summary>
    /// Six mixed slots: int, float, float, int, int, float. Each position must match exactly, so
    /// changing any int to a float, or the reverse, gives a different shape.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate222(int p0, float p1, float p2, int p3, int p4, float p5);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate223(int p0, float p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate224(int p0, float p1, float p2);
    /// <summary>
    /// ref int with a bool result. The handler can report through the return value and also update
    /// the caller's int in place. Unlike out, ref requires the caller to assign the variable before
    /// the call.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate225(ref int p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate226(int p0, float p1, float p2, bool p3);
    [HotfixDelegateAttribute]
    public delegate float __Gen_Hotfix_Delegate227(int p0);
    [HotfixDelegateAttribute]
    public delegate AudioPlayer __Gen_Hotfix_Delegate228();
    [HotfixDelegateAttribute]
    public delegate int __Gen_Hotfix_Delegate229(object p0, object p1, object p2, float p3);
    /// <summary>
    /// A Unity component, UnityEngine.AudioSource, is returned from a single object input.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate UnityEngine.AudioSource __Gen_Hotfix_Delegate230(object p0);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate231(int p0, float p1);
    [HotfixDelegateAttribute]
    public delegate BetItemData[] __Gen_Hotfix_Delegate232(int p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate233(object p0, int p1, object p2, long p3, int p4);
    [HotfixDelegateAttribute]
    public delegate UnityEngine.MeshRenderer __Gen_Hotfix_Delegate234();
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate235(int p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate236(int p0, object p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate237(int p0, bool p1);
    [HotfixDelegateAttribute]
    public delegate TencentShareType __Gen_Hotfix_Delegate238(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate239(object p0, TencentShareType p1, object p2);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate240(object p0, object p1, TencentShareType p2);
    [HotfixDelegateAttribute]
    public delegate DungeonDamageInfo __Gen_Hotfix_Delegate241(object p0);
    [HotfixDelegateAttribute]
    public delegate DynamicSpineConfig __Gen_Hotfix_Delegate242(object p0, object p1, bool p2);
    /// <summary>
    /// A ulong result, with the matching ulong setter shape in the next type. ulong and long are
    /// separate types, so each needs its own delegate.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate ulong __Gen_Hotfix_Delegate243(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate244(object p0, ulong p1);
    [HotfixDelegateAttribute]
    public delegate BombDefuseStatus __Gen_Hotfix_Delegate245(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate246(object p0, BombDefuseStatus p1);
    [HotfixDelegateAttribute]
    public delegate pb.ATTACK_DEFEND_TYPE __Gen_Hotfix_Delegate247(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate248(object p0, pb.ATTACK_DEFEND_TYPE p1);
    [HotfixDelegateAttribute]
    public delegate BombStatus __Gen_Hotfix_Delegate249(object p0);
    [HotfixDelegateAttribute]
    public delegate BombLineInfo __Gen_Hotfix_Delegate250(object p0, int p1);
    [HotfixDelegateAttribute]
    public delegate BombLineStatus __Gen_Hotfix_Delegate251(object p0);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate252(object p0, BombLineStatus p1);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate253(object p0, BombLineStatus p1, object p2, int p3);
    [HotfixDelegateAttribute]
    public delegate float __Gen_Hotfix_Delegate254(object p0, int p1);
    [HotfixDelegateAttribute]
    public delegate CarnivalCollectCoinsItemConfig __Gen_Hotfix_Delegate255(object p0);
    [HotfixDelegateAttribute]
    public delegate bool __Gen_Hotfix_Delegate256(object p0, bool p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate257(object p0, object p1, int p2);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate258(object p0, int p1, int p2, ulong p3, object p4);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate259(object p0, object p1, int p2, bool p3, object p4);
    /// <summary>
    /// Six slots with a Vector3 in the fourth position. The struct keeps its type while the
    /// reference slots around it are reduced to object.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate260(object p0, object p1, object p2, UnityEngine.Vector3 p3, object p4, object p5);
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate261(object p0, object p1, object p2, object p3, int p4);
    /// <summary>
    /// A no-argument shape returning WebSocketClient. With no instance slot, it reduces from a
    /// static member.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate WebSocketClient __Gen_Hotfix_Delegate262();
    /// <summary>
    /// Here even reference types keep their exact types, string and UnityEngine.WWWForm, because a
    /// ref slot must match the caller's variable type: a ref object would not bind to a string
    /// variable. The handler can replace either reference, and the caller then sees the new string
    /// or form.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate263(object p0, ref string p1, ref UnityEngine.WWWForm p2);
    [HotfixDelegateAttribute]
    public delegate GameManager __Gen_Hotfix_Delegate264();
    /// <summary>
    /// A nested enum, LoginMgr.LoginStatus, is passed by value after the object. Delegate266 takes
    /// the same inputs but returns an enumerator, so it is a separate type.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate void __Gen_Hotfix_Delegate265(object p0, LoginMgr.LoginStatus p1);
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate266(object p0, LoginMgr.LoginStatus p1);
    [HotfixDelegateAttribute]
    public delegate VersionInfoOfUpdate __Gen_Hotfix_Delegate267(object p0);
    [HotfixDelegateAttribute]
    public delegate GameUpdateController __Gen_Hotfix_Delegate268();
    [HotfixDelegateAttribute]
    public delegate VersionInfoOfUpdate __Gen_Hotfix_Delegate269(object p0, object p1);
    /// <summary>
    /// An object, an int and two bools yield an enumerator. This differs from Delegate109 only by
    /// the extra bool, and that one slot alone makes it a separate type.
    /// </summary>
    [HotfixDelegateAttribute]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate270(object p0, int p1, bool p2, bool p3);
}
