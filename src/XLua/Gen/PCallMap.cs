/*
 * Declares delegate types, each tagged with XLua's HotfixDelegate attribute; none holds state or
 * logic. Each type fixes one call signature: parameter count and order, ref and out modifiers, and
 * return type. Most reference-type parameters are typed object, while value types, enums and
 * arrays keep their exact types, so a struct or enum argument is passed without boxing. Anything
 * that binds to one of these types depends on its exact signature, so editing a signature breaks
 * those bindings, while adding a new declaration leaves the existing ones untouched.
 */
using System;
using System.Collections.Generic;

namespace XLua
{
    /// <summary>
    /// The attribute marks the type for XLua's hotfix support; without it this is an ordinary
    /// delegate type. The sole argument is typed object, so a target must cast it to the concrete
    /// type it expects, and a wrong type fails only at run time.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.WWW __Gen_Hotfix_Delegate28(object p0);

    /// <summary>
    /// The two object slots accept any reference, while the float and bool are passed by value, so
    /// a target cannot change the caller's copies. Swapping p0 and p1 at a call site still compiles
    /// but hands each value to the wrong slot.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate29(object p0, object p1, float p2, bool p3);

    /// <summary>
    /// Delegate3 and Delegate4 differ only in int against double. A method taking (object, int)
    /// converts only to Delegate3, because method group conversion does not apply numeric
    /// conversions. Instances of the two types are never interchangeable.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate3(object p0, int p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate4(object p0, double p1);

    /// <summary>
    /// Takes no arguments, so the target has nothing to work from but its own state and supplies
    /// the DownloadHelper itself; a null return goes straight back to the caller.
    /// </summary>
    [HotfixDelegate]
    public delegate DownloadHelper __Gen_Hotfix_Delegate30();

    /// <summary>
    /// Returns an IEnumerator rather than a finished value. The work behind it advances only as
    /// MoveNext is called, for example when Unity runs it as a coroutine, and the four arguments
    /// are fixed at the moment the delegate is invoked.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate31(object p0, object p1, object p2, float p3);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate32(object p0, object p1, object p2, float p3, bool p4);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate33(object p0, object p1, object p2, float p3);

    /// <summary>
    /// The ref string lets a target replace the caller's string variable as well as return bytes.
    /// The caller's variable must be assigned before the call. It keeps its exact type because a
    /// ref object parameter cannot bind to a string variable.
    /// </summary>
    [HotfixDelegate]
    public delegate byte[] __Gen_Hotfix_Delegate34(object p0, ref string p1);

    /// <summary>
    /// Same byte[] result as Delegate34, but with no ref, so nothing a target assigns to its
    /// parameters reaches the caller's variables.
    /// </summary>
    [HotfixDelegate]
    public delegate byte[] __Gen_Hotfix_Delegate35(object p0, object p1);

    [HotfixDelegate]
    public delegate UnityEngine.Object __Gen_Hotfix_Delegate36(object p0);

    /// <summary>
    /// An exception thrown by a target propagates to the caller; it does not turn into a false
    /// result.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate37(object p0, object p1);

    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate38(object p0);

    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate39(object p0);

    [HotfixDelegate]
    public delegate UnityEngine.Object __Gen_Hotfix_Delegate40(object p0, object p1);

    /// <summary>
    /// All three inputs share the type object, so the compiler cannot catch arguments passed in the
    /// wrong order.
    /// </summary>
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate41(object p0, object p1, object p2);

    /// <summary>
    /// Delegate42, 44, 46 and 48 share one shape: two objects, then a value whose type matches the
    /// return type (int, long, bool, double). They stay separate because passing a long or double
    /// where an int is expected needs an explicit, possibly lossy cast.
    /// </summary>
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate42(object p0, object p1, int p2);

    [HotfixDelegate]
    public delegate long __Gen_Hotfix_Delegate43(object p0);

    [HotfixDelegate]
    public delegate long __Gen_Hotfix_Delegate44(object p0, object p1, long p2);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate45(object p0, object p1, object p2);

    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate46(object p0, object p1, bool p2);

    [HotfixDelegate]
    public delegate double __Gen_Hotfix_Delegate47(object p0);

    [HotfixDelegate]
    public delegate double __Gen_Hotfix_Delegate48(object p0, object p1, double p2);

    [HotfixDelegate]
    public delegate CashKingPanel __Gen_Hotfix_Delegate271(object p0);

    [HotfixDelegate]
    public delegate ConfirmParms __Gen_Hotfix_Delegate272(object p0, object p1);

    /// <summary>
    /// The getter-shaped Delegate273 and the setter-shaped Delegate274 mirror each other around
    /// StealStatus. In the second, the enum arrives as a copy, so a change lasts only if the target
    /// stores it somewhere reachable from its object argument.
    /// </summary>
    [HotfixDelegate]
    public delegate StealStatus __Gen_Hotfix_Delegate273(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate274(object p0, StealStatus p1);

    /// <summary>
    /// UnityEngine.Color is a struct and is copied in, so changing p2 inside a target leaves the
    /// caller's colour as it was.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate275(object p0, object p1, UnityEngine.Color p2, object p3);

    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate276(object p0, object p1, object p2, object p3);

    [HotfixDelegate]
    public delegate UnityEngine.RectTransform __Gen_Hotfix_Delegate277();

    [HotfixDelegate]
    public delegate ConfigInfo __Gen_Hotfix_Delegate278(object p0, object p1);

    [HotfixDelegate]
    public delegate LitJson.JsonData __Gen_Hotfix_Delegate279(object p0, object p1, object p2, object p3);

    /// <summary>
    /// The result is plain object, so the caller must cast it. A value-type result arrives boxed,
    /// and casting to the wrong type throws InvalidCastException.
    /// </summary>
    [HotfixDelegate]
    public delegate object __Gen_Hotfix_Delegate280(object p0, object p1);

    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate281(object p0, object p1, object p2, object p3, bool p4);

    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate282(object p0, object p1, object p2, bool p3, int p4);

    /// <summary>
    /// The result is a reference to a Dictionary. Whether it is a fresh instance or one the target
    /// keeps is up to the target, and mutating it affects every holder of that same instance.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<string, ConfigInfo> __Gen_Hotfix_Delegate283(object p0, object p1);

    [HotfixDelegate]
    public delegate byte[] __Gen_Hotfix_Delegate284(object p0);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate285(object p0, bool p1, bool p2);

    [HotfixDelegate]
    public delegate DeviceQuality.Level __Gen_Hotfix_Delegate286();

    /// <summary>
    /// Delegate287 to 290 all take a DynamicConfigKeys value and differ in result type: string,
    /// int, long or bool. Only Delegate290 takes a second bool alongside the key.
    /// </summary>
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate287(DynamicConfigKeys p0);

    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate288(DynamicConfigKeys p0);

    [HotfixDelegate]
    public delegate long __Gen_Hotfix_Delegate289(DynamicConfigKeys p0);

    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate290(DynamicConfigKeys p0, bool p1);

    [HotfixDelegate]
    public delegate DynamicSpineConfig __Gen_Hotfix_Delegate291(object p0);

    [HotfixDelegate]
    public delegate DynamicSpineConfig __Gen_Hotfix_Delegate292(object p0, object p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate293(object p0, object p1, int p2, object p3);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate294(object p0, object p1, object p2, object p3, bool p4);

    [HotfixDelegate]
    public delegate DynamicSpine __Gen_Hotfix_Delegate295(object p0);

    [HotfixDelegate]
    public delegate EnterSeabedEffect __Gen_Hotfix_Delegate296();

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate297(int p0, bool p1);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate298(int p0);

    /// <summary>
    /// The object[] parameter is a plain array, not params. A caller must build the array
    /// explicitly and may pass null or an empty array, so a target has to handle both.
    /// </summary>
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate299(int p0, object[] p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate300(int p0, object p1, object[] p2);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate301(int p0, object p1, object p2, object[] p3);

    [HotfixDelegate]
    public delegate FriendSrcIconSprite.FriendSrc __Gen_Hotfix_Delegate302(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate303(object p0, long p1, int p2);

    [HotfixDelegate]
    public delegate CameraStatus __Gen_Hotfix_Delegate304(object p0);

    /// <summary>
    /// The CameraStatus argument is copied in. A target that wants the new status to persist must
    /// record it through p0.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate305(object p0, CameraStatus p1);

    [HotfixDelegate]
    public delegate UnityEngine.Camera __Gen_Hotfix_Delegate306(object p0);

    [HotfixDelegate]
    public delegate CloudManage __Gen_Hotfix_Delegate307(object p0);

    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate308(object p0, CameraStatus p1);

    /// <summary>
    /// The array itself is passed as a reference: element writes made by a target change the
    /// caller's array, but assigning a new array to p1 does not.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate309(object p0, CameraStatus[] p1);

    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate310(object p0, CameraStatus p1);

    /// <summary>
    /// The two ref parameters carry extra results out of a void call, so a target can assign a new
    /// string and a new CameraStatus into the caller's variables. Both must hold values before the
    /// call, because ref, unlike out, requires initialisation.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate311(object p0, CameraStatus p1, ref string p2, ref CameraStatus p3);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate312(object p0, CameraStatus p1, CameraStatus p2);

    /// <summary>
    /// The Vector3 is copied when the delegate is invoked, so later changes the caller makes to its
    /// own vector do not reach the enumerator's work.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate313(object p0, UnityEngine.Vector3 p1);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate314(object p0, CameraStatus p1);

    [HotfixDelegate]
    public delegate GameCrashHelper __Gen_Hotfix_Delegate315();

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate316(object p0, object[] p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate317(object p0, QuitSource p1);

    [HotfixDelegate]
    public delegate GameSettings __Gen_Hotfix_Delegate318();

    /// <summary>
    /// Returns another delegate instead of invoking anything. The caller must invoke the
    /// Action&lt;bool&gt; itself, and invoking a null result directly throws
    /// NullReferenceException.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Action<bool> __Gen_Hotfix_Delegate319(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate320(object p0, bool p1, GameStateChannel p2);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate321(object p0, object p1, GameStateChannel p2);

    [HotfixDelegate]
    public delegate GameStateMgr __Gen_Hotfix_Delegate322();

    [HotfixDelegate]
    public delegate GameState __Gen_Hotfix_Delegate323(object p0);

    [HotfixDelegate]
    public delegate UnityEngine.Coroutine __Gen_Hotfix_Delegate324(float p0);

    [HotfixDelegate]
    public delegate UnityEngine.Coroutine __Gen_Hotfix_Delegate325(object p0);

    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate326(object p0, bool p1, float p2);

    [HotfixDelegate]
    public delegate GameTimeCallback __Gen_Hotfix_Delegate327(object p0, object p1, float p2);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate328(object p0, object p1, long p2);

    /// <summary>
    /// A target must assign the out Camera before it returns normally. The caller's variable need
    /// not be initialised and holds the target's value once the call completes.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate329(object p0, object p1, out UnityEngine.Camera p2);

    [HotfixDelegate]
    public delegate GameWater.WaterMode __Gen_Hotfix_Delegate330(object p0);

    /// <summary>
    /// Both Vector3 values and the float are copied in, and the Vector4 result is copied out, so
    /// nothing a target does to its parameters alters the caller's vectors.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.Vector4 __Gen_Hotfix_Delegate331(object p0, object p1, UnityEngine.Vector3 p2, UnityEngine.Vector3 p3, float p4);

    /// <summary>
    /// The matrix goes by ref, so a target edits the caller's Matrix4x4 in place instead of
    /// returning a new one. At sixteen 4-byte floats, 64 bytes, ref also avoids copying it, while
    /// the Vector4 goes in by value.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate332(ref UnityEngine.Matrix4x4 p0, UnityEngine.Vector4 p1);

    /// <summary>
    /// Delegate333 to 338 take no arguments and each returns a different type. As distinct delegate
    /// types with distinct return types, none of them can stand in for another.
    /// </summary>
    [HotfixDelegate]
    public delegate GameCamera __Gen_Hotfix_Delegate333();

    [HotfixDelegate]
    public delegate Lean.LeanTouch __Gen_Hotfix_Delegate334();

    [HotfixDelegate]
    public delegate UnityEngine.Camera __Gen_Hotfix_Delegate335();

    [HotfixDelegate]
    public delegate GameCanvas __Gen_Hotfix_Delegate336();

    [HotfixDelegate]
    public delegate GlobalAssets __Gen_Hotfix_Delegate337();

    [HotfixDelegate]
    public delegate UnityEngine.Transform __Gen_Hotfix_Delegate338();

    [HotfixDelegate]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate339(int p0);

    [HotfixDelegate]
    public delegate UnityEngine.UI.Image __Gen_Hotfix_Delegate340(object p0);

    [HotfixDelegate]
    public delegate HeadImageDownload __Gen_Hotfix_Delegate341();

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate342(object p0, object p1, bool p2, object p3, object p4);

    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate343(object p0, object p1, object p2);

    [HotfixDelegate]
    public delegate UnityEngine.Texture2D __Gen_Hotfix_Delegate344(object p0, object p1);

    /// <summary>
    /// The two enum parameters come first, ahead of the object. A caller passing an int must cast
    /// explicitly, since ints do not convert implicitly to enums.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate345(JumpType p0, JumpFormType p1, object p2);

    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate346(JumpFormType p0, object p1);

    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<string, string> __Gen_Hotfix_Delegate347(object p0, object p1);

    /// <summary>
    /// Returns System.DateTime, a struct, by value. The signature does not fix what unit or epoch
    /// the long uses, so each target defines that.
    /// </summary>
    [HotfixDelegate]
    public delegate System.DateTime __Gen_Hotfix_Delegate348(long p0);

    [HotfixDelegate]
    public delegate long __Gen_Hotfix_Delegate349();

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate350(long p0);

    [HotfixDelegate]
    public delegate long __Gen_Hotfix_Delegate351(long p0);

    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate352(long p0);

    [HotfixDelegate]
    public delegate UnityEngine.Color __Gen_Hotfix_Delegate353();

    [HotfixDelegate]
    public delegate UnityEngine.UI.Image __Gen_Hotfix_Delegate354(object p0, object p1, UnityEngine.Vector2 p2);

    [HotfixDelegate]
    public delegate UnityEngine.UI.Button __Gen_Hotfix_Delegate355(object p0, object p1);

    [HotfixDelegate]
    public delegate VIPStatus __Gen_Hotfix_Delegate356(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate357(object p0, VIPStatus p1);

    [HotfixDelegate]
    public delegate SexClassify.Sex __Gen_Hotfix_Delegate358(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate359(object p0, SexClassify.Sex p1);

    [HotfixDelegate]
    public delegate QQVipType __Gen_Hotfix_Delegate360(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate361(object p0, QQVipType p1);

    [HotfixDelegate]
    public delegate PrivilegeEnter __Gen_Hotfix_Delegate362(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate363(object p0, PrivilegeEnter p1);

    /// <summary>
    /// The two bools sit side by side; swapping them at a call site compiles silently, so argument
    /// order is the only guard.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate364(object p0, VIPStatus p1, bool p2, bool p3);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate365(object p0, QQVipType p1, bool p2);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate366(object p0, PrivilegeEnter p1, bool p2);

    /// <summary>
    /// Delegate367 to 373 each return a Sprite from an object plus one value: a bool, VIPStatus,
    /// PrivilegeEnter, another enum, SexClassify.Sex or an int. Delegate369 instead maps an int to
    /// a PrivilegeEnter. Enums and int convert only by explicit cast, so each needs its own type.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate367(object p0, bool p1);

    [HotfixDelegate]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate368(object p0, VIPStatus p1);

    [HotfixDelegate]
    public delegate PrivilegeEnter __Gen_Hotfix_Delegate369(object p0, int p1);

    [HotfixDelegate]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate370(object p0, PrivilegeEnter p1);

    [HotfixDelegate]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate371(object p0, QQVipType p1);

    [HotfixDelegate]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate372(object p0, SexClassify.Sex p1);

    [HotfixDelegate]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate373(object p0, int p1);

    [HotfixDelegate]
    public delegate OntimeCallback __Gen_Hotfix_Delegate374(object p0, object p1, long p2);

    [HotfixDelegate]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate375(object p0, ConfirmMsgType p1);

    [HotfixDelegate]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate376(object p0, object p1);

    [HotfixDelegate]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate377(object p0, object p1, object p2);

    [HotfixDelegate]
    public delegate System.Text.StringBuilder __Gen_Hotfix_Delegate378(object p0, int p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate379(object p0, object p1, object p2, int p3);

    [HotfixDelegate]
    public delegate System.Type __Gen_Hotfix_Delegate380(object p0, object p1);

    [HotfixDelegate]
    public delegate Spine.Unity.SkeletonGraphic __Gen_Hotfix_Delegate381(object p0);

    [HotfixDelegate]
    public delegate UnityEngine.Mesh __Gen_Hotfix_Delegate382(object p0);

    [HotfixDelegate]
    public delegate TaskManager __Gen_Hotfix_Delegate383();

    [HotfixDelegate]
    public delegate UnityEngine.Events.UnityAction __Gen_Hotfix_Delegate384(object p0);

    [HotfixDelegate]
    public delegate System.Func<bool> __Gen_Hotfix_Delegate385(object p0);

    /// <summary>
    /// WWWForm is a class, yet the parameter is ref, so a target may replace the caller's form with
    /// a different instance instead of only changing the existing one.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate386(ref UnityEngine.WWWForm p0);

    [HotfixDelegate]
    public delegate TopTipData __Gen_Hotfix_Delegate387(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate388(object p0, float p1, object p2);

    [HotfixDelegate]
    public delegate TopTip __Gen_Hotfix_Delegate389(object p0);

    [HotfixDelegate]
    public delegate TopTip __Gen_Hotfix_Delegate390();

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate391(object p0, UIShaker.ShakeType p1);

    [HotfixDelegate]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate392(object p0);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate393(UnityEngine.RuntimePlatform p0);

    [HotfixDelegate]
    public delegate UnityEngine.Material __Gen_Hotfix_Delegate394(object p0);

    [HotfixDelegate]
    public delegate UnityEngine.Material[] __Gen_Hotfix_Delegate395(object p0);

    /// <summary>
    /// A single object[] is the only input. Its length and element types are not checked by the
    /// signature, so a target must validate them itself.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Hashtable __Gen_Hotfix_Delegate396(object[] p0);

    [HotfixDelegate]
    public delegate string[] __Gen_Hotfix_Delegate397(object p0, object p1);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate398(long p0);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate399(object p0, object[] p1);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate400(long p0, bool p1);

    /// <summary>
    /// Delegate401 and 402 take the same DateTime and differ only in result width. An int result
    /// cannot exceed 2,147,483,647, while the long of Delegate401 can.
    /// </summary>
    [HotfixDelegate]
    public delegate long __Gen_Hotfix_Delegate401(System.DateTime p0);

    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate402(System.DateTime p0);

    [HotfixDelegate]
    public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate403();

    [HotfixDelegate]
    public delegate UnityEngine.Color __Gen_Hotfix_Delegate404(object p0);

    /// <summary>
    /// Both out Cameras must be assigned by a target before a normal return, and the caller reads
    /// both afterwards even if it only needs one.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate405(object p0, object p1, out UnityEngine.Camera p2, out UnityEngine.Camera p3);

    [HotfixDelegate]
    public delegate Water.WaterMode __Gen_Hotfix_Delegate406(object p0);

    [HotfixDelegate]
    public delegate CronyBoxReward __Gen_Hotfix_Delegate407(object p0, int p1);

    [HotfixDelegate]
    public delegate CronyType __Gen_Hotfix_Delegate408(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate409(object p0, CronyType p1);

    [HotfixDelegate]
    public delegate CronyInviteData __Gen_Hotfix_Delegate410(object p0);

    [HotfixDelegate]
    public delegate System.Collections.Generic.List<CronyFriendData> __Gen_Hotfix_Delegate411(object p0);

    /// <summary>
    /// Delegate412, 413, 414, 417, 419 and 421 all pair an object with a CronyType and differ only
    /// in return type: bool, int, CronyInviteData, a List, an IEnumerator and a string.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate412(object p0, CronyType p1);

    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate413(object p0, CronyType p1);

    [HotfixDelegate]
    public delegate CronyInviteData __Gen_Hotfix_Delegate414(object p0, CronyType p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate415(object p0, CronyType p1, object p2);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate416(object p0, CronyType p1, int p2);

    [HotfixDelegate]
    public delegate System.Collections.Generic.List<CronyFriendData> __Gen_Hotfix_Delegate417(object p0, CronyType p1);

    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate418(object p0, CronyType p1, int p2, object p3, bool p4);

    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate419(object p0, CronyType p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate420(object p0, CronyType p1, object p2, object p3);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate421(object p0, CronyType p1);

    /// <summary>
    /// The two enum parameters after CronyType have different types, so unlike the repeated bools
    /// elsewhere, swapping them at a call site fails to compile.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate422(object p0, CronyType p1, ReportAction p2, ReportOperationType p3);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate423(object p0, CronyType p1, object p2, object p3, float p4);

    [HotfixDelegate]
    public delegate UnityEngine.Events.UnityAction<string> __Gen_Hotfix_Delegate424(object p0);

    [HotfixDelegate]
    public delegate UICronyItem __Gen_Hotfix_Delegate425(object p0);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate426(object p0, OperationFailureFeedbackType p1);

    /// <summary>
    /// Delegate427 takes the feedback type alone, while 426 and 428 lead with an object; only 426
    /// returns a string.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate427(OperationFailureFeedbackType p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate428(object p0, OperationFailureFeedbackType p1);

    /// <summary>
    /// Both the bool and the float are fixed at invocation; the returned enumerator's steps then
    /// run only as it is advanced.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate429(object p0, BossStatus p1, bool p2, float p3);

    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate430(object p0, BossStatus p1);

    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate431(object p0, BossStatus p1);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate432(object p0, BossStatus p1);

    [HotfixDelegate]
    public delegate DungeonDamageInfo __Gen_Hotfix_Delegate433(object p0, int p1);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate434(int p0, int p1);

    /// <summary>
    /// The List&lt;int&gt; goes by ref, so a target can both modify the existing list and replace
    /// the caller's variable with a different list. The int result is returned separately from the
    /// list.
    /// </summary>
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate435(object p0, ref System.Collections.Generic.List<int> p1, object p2);

    [HotfixDelegate]
    public delegate DungeonData __Gen_Hotfix_Delegate436(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate437(object p0, DungeonStage p1);

    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate438(object p0, DungeonStage p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate439(object p0, object p1, bool p2, bool p3);

    /// <summary>
    /// Four bools in a row: only position distinguishes them, so a caller that swaps two of them
    /// passes the wrong flags without any compile error.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate440(object p0, bool p1, bool p2, bool p3, bool p4);

    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate441(object p0, float p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate442(object p0, float p1, float p2);

    [HotfixDelegate]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate443(object p0);

    /// <summary>
    /// The ref int lets a target update the caller's int directly; if the caller holds 5 and the
    /// target adds 1, the caller's variable reads 6 after the call.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate444(object p0, ref int p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate445(object p0, bool p1, bool p2, UnityEngine.Vector2 p3, int p4);

    /// <summary>
    /// Color32 holds one byte per channel, so each of its four channels ranges from 0 to 255,
    /// unlike Color's floats. It is copied in by value.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate446(object p0, UnityEngine.Color32 p1);

    [HotfixDelegate]
    public delegate UnityEngine.UI.LayoutElement __Gen_Hotfix_Delegate447(object p0);

    [HotfixDelegate]
    public delegate System.Collections.Generic.List<string> __Gen_Hotfix_Delegate448(object p0);

    [HotfixDelegate]
    public delegate UnityEngine.UI.Button __Gen_Hotfix_Delegate449(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate450(object p0, int p1, object p2, object p3, bool p4);

    [HotfixDelegate]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate451(object p0, UnityEngine.Vector3 p1, EmojiStatus p2);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate452(EmojiStatus p0);

    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate453(object p0, EmojiStatus p1);

    /// <summary>
    /// The FriendType[] argument is passed by reference to the array, so element writes by a target
    /// are visible to the caller, while a null array must be handled by the target.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate454(object p0, FriendType[] p1);

    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate455(object p0, bool p1, int p2, object p3);

    [HotfixDelegate]
    public delegate RelationData __Gen_Hotfix_Delegate456(object p0);

    [HotfixDelegate]
    public delegate RelationData __Gen_Hotfix_Delegate457(object p0, int p1);

    /// <summary>
    /// Seven parameters, with bools at p3, p4 and p6. Only position and type tell them apart, so a
    /// misordered call compiles but passes the wrong values.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate458(object p0, int p1, FriendType p2, bool p3, bool p4, object p5, bool p6);

    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate459(object p0, object p1, string[] p2);

    [HotfixDelegate]
    public delegate FriendData __Gen_Hotfix_Delegate460(object p0, object p1);

    [HotfixDelegate]
    public delegate FriendData __Gen_Hotfix_Delegate461(object p0, int p1);

    [HotfixDelegate]
    public delegate System.Collections.Generic.List<FriendData> __Gen_Hotfix_Delegate462(object p0);

    [HotfixDelegate]
    public delegate System.Collections.Generic.List<FriendData> __Gen_Hotfix_Delegate463(object p0, object p1);

    [HotfixDelegate]
    public delegate System.Collections.Generic.List<FriendData> __Gen_Hotfix_Delegate464(object p0, FriendType[] p1);

    /// <summary>
    /// Returns a FriendType[], the same array type that Delegate454 and 464 accept, so a result can
    /// be passed straight to them without conversion.
    /// </summary>
    [HotfixDelegate]
    public delegate FriendType[] __Gen_Hotfix_Delegate465(object p0, object p1);

    [HotfixDelegate]
    public delegate System.Collections.Generic.List<RelationData> __Gen_Hotfix_Delegate466(object p0);

    [HotfixDelegate]
    public delegate FucUnlockData __Gen_Hotfix_Delegate467(object p0, object p1);

    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate468(object p0, object p1, int p2);

    [HotfixDelegate]
    public delegate FucUnlockData __Gen_Hotfix_Delegate469(object p0);

    [HotfixDelegate]
    public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate470(object p0, object p1);

    [HotfixDelegate]
    public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate471(object p0);

    [HotfixDelegate]
    public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate472(object p0, object p1, object p2);

    [HotfixDelegate]
    public delegate FunPropStatus __Gen_Hotfix_Delegate473(object p0);

    /// <summary>
    /// The first argument's enum is nested inside FunPropData_Protect, so call sites must qualify
    /// it with that name.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate474(object p0, FunPropData_Protect.StatusType p1, int p2);

    [HotfixDelegate]
    public delegate FunPropType __Gen_Hotfix_Delegate475(object p0);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate476(object p0, FunPropType p1);

    [HotfixDelegate]
    public delegate FunPropData __Gen_Hotfix_Delegate477(object p0, FunPropType p1);

    /// <summary>
    /// The trailing bool is the only extra input beyond the object and FunPropType, and the result
    /// is a separate bool, so input and output flags are easy to confuse at a call site.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate478(object p0, FunPropType p1, bool p2);

    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate479(object p0, FunPropType p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate480(object p0, FunPropType p1, object p2);

    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate481(object p0, FunPropType p1);

    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate482(object p0, FunPropType p1, object p2, object p3);

    /// <summary>
    /// Five parameters in the order object, int, enum, bool, bool. The returned enumerator does
    /// nothing until advanced, while all five values are fixed when the delegate is invoked.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate483(object p0, int p1, FriendProtectPropStatus p2, bool p3, bool p4);

    /// <summary>
    /// Returns a ProtectPropUseParam built from an object, an int and another object. The two
    /// object slots accept any reference, so only their position distinguishes them.
    /// </summary>
    [HotfixDelegate]
    public delegate ProtectPropUseParam __Gen_Hotfix_Delegate484(object p0, int p1, object p2);

}
