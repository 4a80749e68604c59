/*
 * Declares delegate signatures in the XLua namespace. Each is tagged [HotfixDelegate] so xLua's
 * hotfix support can pick a type whose shape matches a C# method and send calls on that method to
 * a Lua function. The types hold no state and run no logic; they only fix parameter and return
 * shapes. Many parameters are written as object, so one type can serve methods whose arguments
 * differ only in reference type. Ints, bools, floats, Unity structs, arrays and named types keep
 * their exact type. Return types stay exact, and the declarations are ordered by name as text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace XLua
{
    /// <summary>
    /// The [HotfixDelegate] attribute is the marker xLua's hotfix support looks for. Without it, a
    /// type like this is an ordinary delegate to that support and is no longer offered as a
    /// matching signature.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate485(object p0, int p1, FriendProtectPropStatus p2, int p3);
    /// <summary>
    /// Shares the object, int and FriendProtectPropStatus head with Delegate485, adds two bools and
    /// returns bool. Because the argument lists differ, a method must match one or the other
    /// exactly; neither can stand in for both.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate486(object p0, int p1, FriendProtectPropStatus p2, bool p3, bool p4);
    /// <summary>
    /// Has no parameters at all, so it can only fit a call that passes no receiver and no arguments
    /// and yields a GameObject. Delegate488 below is the same shape with a FunPropSpine result.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate487();
    [HotfixDelegate]
    public delegate FunPropSpine __Gen_Hotfix_Delegate488();
    /// <summary>
    /// The object parameter goes in untyped while the List&lt;ProtectPropFriendData&gt; result
    /// stays exact. This shows the rule used throughout: inputs may widen to object, but results
    /// keep their declared type.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<ProtectPropFriendData> __Gen_Hotfix_Delegate489(object p0);
    /// <summary>
    /// Delegate49 sits between Delegate489 and Delegate490 because names sort as text. Comparing
    /// character by character, "49" is a prefix of "490", so it comes first, and "489" precedes it
    /// at the second digit. New entries follow the same ordering.
    /// </summary>
    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate49(object p0, object p1, float p2);
    /// <summary>
    /// The first parameter is object and the second a named type, so a single signature can fit any
    /// receiver that takes one FriendProtectPropStatus argument. Delegate491 is the matching getter
    /// shape that returns that type.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate490(object p0, FriendProtectPropStatus p1);
    [HotfixDelegate]
    public delegate FriendProtectPropStatus __Gen_Hotfix_Delegate491(object p0);
    /// <summary>
    /// Same argument types as Delegate486 but returns void. A Lua function bound through this type
    /// has any value it returns discarded.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate492(object p0, int p1, FriendProtectPropStatus p2, bool p3, bool p4);
    [HotfixDelegate]
    public delegate UIFunPropUse __Gen_Hotfix_Delegate493();
    /// <summary>
    /// Starts with an int rather than object, so the first slot is not a receiver here. The three
    /// object slots after it can each carry a different reference type.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate494(int p0, object p1, object p2, object p3);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<ProtectPropFriendData> __Gen_Hotfix_Delegate495(object p0, object p1);
    /// <summary>
    /// The two strings are passed by ref, so they keep their exact type instead of widening to
    /// object. xLua hands updated ref and out values back from Lua as extra results after the bool.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate496(object p0, ref string p1, ref string p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate497(object p0, GuideTargetID p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate498(object p0, GuideID p1);
    /// <summary>
    /// Returns a System.Action. The caller gets a callable back rather than a plain value and must
    /// check it before invoking, since a Lua function may return nil.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Action __Gen_Hotfix_Delegate499(object p0);
    /// <summary>
    /// Delegate5 takes no arguments and returns string. It sorts after Delegate499 and before
    /// Delegate50 because "5" is a prefix of "50".
    /// </summary>
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate5();
    /// <summary>
    /// Returns a LitJson.JsonData array. Delegate51 and Delegate52 below take one more object and
    /// return an array or a single JsonData.
    /// </summary>
    [HotfixDelegate]
    public delegate LitJson.JsonData[] __Gen_Hotfix_Delegate50(object p0);
    /// <summary>
    /// The first of many signatures returning IEnumerator. A Lua function bound here must yield
    /// something Unity can step through, as with StartCoroutine. The int[] parameter keeps its
    /// array type rather than becoming object.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate500(object p0, GuideTargetID p1, int[] p2);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate501(object p0, int[] p1);
    /// <summary>
    /// Two GuideTargetID values precede the object and int. Order matters: swapping them would give
    /// a different signature that this type no longer matches.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate502(object p0, GuideTargetID p1, GuideTargetID p2, object p3, int p4);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate503(object p0, GuideTargetID p1, object p2, int p3);
    [HotfixDelegate]
    public delegate GuideID __Gen_Hotfix_Delegate504(object p0);
    [HotfixDelegate]
    public delegate GuidePropertyType __Gen_Hotfix_Delegate505(object p0);
    /// <summary>
    /// Carries two Vector2 values by value. Unity structs keep their exact type here, which avoids
    /// boxing them into object on each call.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate506(object p0, GuideTargetID p1, object p2, UnityEngine.Vector2 p3, UnityEngine.Vector2 p4, int p5);
    /// <summary>
    /// Mixes two Vector2 values, a bool and two floats after the leading object. It returns void,
    /// so it suits setter-style calls with no result.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate507(object p0, UnityEngine.Vector2 p1, UnityEngine.Vector2 p2, bool p3, float p4, float p5);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate508(object p0, GuideTargetID p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate509(object p0, GuideTargetID p1, GuideTargetID p2, object p3, int p4);
    [HotfixDelegate]
    public delegate LitJson.JsonData[] __Gen_Hotfix_Delegate51(object p0, object p1);
    /// <summary>
    /// Two bools, then object, then int. The object slot need not be first: reference-typed
    /// arguments widen to object wherever they sit in the list.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate510(object p0, bool p1, bool p2, object p3, int p4);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate511(object p0, bool p1, int p2);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate512(object p0, GuideTargetID p1, int p2);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate513(object p0, GuideTargetID p1);
    /// <summary>
    /// Takes a GuideEvent, and Delegate515 takes a WinID. Each still yields an IEnumerator, so the
    /// same coroutine-returning shape repeats across argument types.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate514(object p0, GuideEvent p1);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate515(object p0, WinID p1);
    /// <summary>
    /// Returns a TargetConfigItem looked up from a GuideTargetID. Delegate521 and Delegate522 drop
    /// the key argument and return a TargetConfigItem or DialogConfigItem from the object alone.
    /// </summary>
    [HotfixDelegate]
    public delegate TargetConfigItem __Gen_Hotfix_Delegate516(object p0, GuideTargetID p1);
    [HotfixDelegate]
    public delegate DialogConfigItem __Gen_Hotfix_Delegate517(object p0, int p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate518(object p0, GuidePropertyType p1);
    [HotfixDelegate]
    public delegate GuideUIType __Gen_Hotfix_Delegate519(object p0);
    [HotfixDelegate]
    public delegate LitJson.JsonData __Gen_Hotfix_Delegate52(object p0, object p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate520(object p0, GuideUIType p1);
    [HotfixDelegate]
    public delegate TargetConfigItem __Gen_Hotfix_Delegate521(object p0);
    [HotfixDelegate]
    public delegate DialogConfigItem __Gen_Hotfix_Delegate522(object p0);
    /// <summary>
    /// Builds a GuideStepData with no leading object. Its arguments run int, bool, GuideTargetID,
    /// CameraStatus, then object. Delegates 524 to 530 are further GuideStepData shapes with
    /// different argument lists, so each needs its own type.
    /// </summary>
    [HotfixDelegate]
    public delegate GuideStepData __Gen_Hotfix_Delegate523(int p0, bool p1, GuideTargetID p2, CameraStatus p3, object p4);
    [HotfixDelegate]
    public delegate GuideStepData __Gen_Hotfix_Delegate524(GuideTargetID p0, GuideTargetID p1, bool p2, CameraStatus p3, object p4, int p5);
    [HotfixDelegate]
    public delegate GuideStepData __Gen_Hotfix_Delegate525(bool p0, bool p1, object p2, int p3);
    [HotfixDelegate]
    public delegate GuideStepData __Gen_Hotfix_Delegate526(GuideTargetID p0, object p1, UnityEngine.Vector2 p2, UnityEngine.Vector2 p3, int p4, int p5);
    [HotfixDelegate]
    public delegate GuideStepData __Gen_Hotfix_Delegate527(int p0, object p1);
    [HotfixDelegate]
    public delegate GuideStepData __Gen_Hotfix_Delegate528(GuideTargetID p0, object p1, int p2);
    [HotfixDelegate]
    public delegate GuideStepData __Gen_Hotfix_Delegate529(bool p0, object p1, int p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate53(object p0, ActBtnShowHideType p1);
    [HotfixDelegate]
    public delegate GuideStepData __Gen_Hotfix_Delegate530(UnityEngine.Vector2 p0, UnityEngine.Vector2 p1, object p2, int p3, int p4);
    /// <summary>
    /// Parameterless factories for DungeonInviteGuideData, PuzzleGuideData and GuideMgr follow.
    /// They differ only in result type, and return types are never widened, so each needs a
    /// separate delegate.
    /// </summary>
    [HotfixDelegate]
    public delegate DungeonInviteGuideData __Gen_Hotfix_Delegate531();
    [HotfixDelegate]
    public delegate PuzzleGuideData __Gen_Hotfix_Delegate532();
    [HotfixDelegate]
    public delegate GuideMgr __Gen_Hotfix_Delegate533();
    [HotfixDelegate]
    public delegate GuideCondition __Gen_Hotfix_Delegate534(object p0);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate535(object p0, GuideTargetID p1);
    [HotfixDelegate]
    public delegate GuideTarget __Gen_Hotfix_Delegate536(object p0, GuideTargetID p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate537(object p0, GuideTargetID p1, object p2, GuideTargetType p3);
    /// <summary>
    /// Ends with an object[] that keeps its array type. A Lua function bound here receives the
    /// whole array as one argument, and it may be empty.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate538(object p0, GuideID p1, object[] p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate539(object p0, GuideEvent p1, object[] p2);
    [HotfixDelegate]
    public delegate ActivityData __Gen_Hotfix_Delegate54(object p0, object p1);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate540(object p0, GuideEvent p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate541(object p0, GuideEvent p1);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate542(object p0, GuideID p1);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate543(object p0, GuideID p1);
    /// <summary>
    /// Delegate544, 545, 551 and 555 all share an object head followed by Vector2 values. They
    /// differ in the trailing bool, second Vector2 or float, and any extra or missing argument
    /// gives a different match.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate544(object p0, object p1, UnityEngine.Vector2 p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate545(object p0, object p1, UnityEngine.Vector2 p2, UnityEngine.Vector2 p3, bool p4);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate546(object p0, float p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate547(object p0, GuideTargetID p1, float p2);
    [HotfixDelegate]
    public delegate GuideTarget __Gen_Hotfix_Delegate548(object p0);
    /// <summary>
    /// Three object parameters return a single JsonData, unlike Delegate52, which takes two. The
    /// argument count alone separates the two types.
    /// </summary>
    [HotfixDelegate]
    public delegate LitJson.JsonData __Gen_Hotfix_Delegate549(object p0, object p1, object p2);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<ActivityData> __Gen_Hotfix_Delegate55(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate550(object p0, bool p1, GuideTargetID p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate551(object p0, object p1, UnityEngine.Vector2 p2, UnityEngine.Vector2 p3);
    /// <summary>
    /// Takes two ints and a bool with no leading object, and returns an IEnumerator.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate552(int p0, int p1, bool p2);
    [HotfixDelegate]
    public delegate IslandData __Gen_Hotfix_Delegate553();
    [HotfixDelegate]
    public delegate UIGuide __Gen_Hotfix_Delegate554();
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate555(object p0, UnityEngine.Vector2 p1, UnityEngine.Vector2 p2, float p3);
    /// <summary>
    /// Starts the I18N group, where names such as I18NResourceBundleMetaInfoItem and II18NRes
    /// appear as result types. Their inputs are mostly object.
    /// </summary>
    [HotfixDelegate]
    public delegate I18NResourceBundleMetaInfoItem __Gen_Hotfix_Delegate556(object p0, object p1);
    /// <summary>
    /// Returns a nested generic type, Dictionary&lt;string, System.Type&gt;.KeyCollection. It is
    /// kept exact rather than widened to IEnumerable or object.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<string, System.Type>.KeyCollection __Gen_Hotfix_Delegate557();
    [HotfixDelegate]
    public delegate II18NResourceBundle __Gen_Hotfix_Delegate558(object p0);
    [HotfixDelegate]
    public delegate II18NRes __Gen_Hotfix_Delegate559(object p0, object p1);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<ActivityData> __Gen_Hotfix_Delegate56(object p0, object p1);
    [HotfixDelegate]
    public delegate II18NRes __Gen_Hotfix_Delegate560(object p0, object p1, object p2);
    [HotfixDelegate]
    public delegate I18NResBundleConfigItem __Gen_Hotfix_Delegate561(object p0);
    /// <summary>
    /// Returns a nested type, I18NResBundleConfigItem.BundleLoadPolicy. Delegate563 is the matching
    /// void setter shape that takes one.
    /// </summary>
    [HotfixDelegate]
    public delegate I18NResBundleConfigItem.BundleLoadPolicy __Gen_Hotfix_Delegate562(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate563(object p0, I18NResBundleConfigItem.BundleLoadPolicy p1);
    /// <summary>
    /// Returns UnityEngine.Coroutine instead of IEnumerator. This fits a method that has already
    /// started the routine, not one that hands back its body.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.Coroutine __Gen_Hotfix_Delegate564(object p0, object p1);
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<string, string> __Gen_Hotfix_Delegate565(object p0);
    [HotfixDelegate]
    public delegate II18NConfParser __Gen_Hotfix_Delegate566(object p0, object[] p1);
    [HotfixDelegate]
    public delegate II18NConfParser __Gen_Hotfix_Delegate567(object p0, object p1, object p2);
    /// <summary>
    /// Returns System.Func&lt;object, string, string&gt;. Callers receive a function taking one
    /// object and one string and producing a string.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Func<object, string, string> __Gen_Hotfix_Delegate568(object p0);
    [HotfixDelegate]
    public delegate I18NLocalConfig __Gen_Hotfix_Delegate569(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate57(object p0, object p1, bool p2, bool p3, bool p4);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate570(object p0, I18NResBundleConfigItem.BundleLoadPolicy p1, object p2);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<I18NResBundleConfigItem> __Gen_Hotfix_Delegate571(object p0, I18NResBundleConfigItem.BundleLoadPolicy p1);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate572(object p0, object p1, object p2, object p3);
    /// <summary>
    /// Bool result with an out string. Delegates 574 to 577 repeat this shape for Sprite,
    /// AudioClip, Texture2D and GameObject. Out values come back from Lua as extra results, so the
    /// bool and the asset arrive together.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate573(object p0, out string p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate574(object p0, out UnityEngine.Sprite p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate575(object p0, out UnityEngine.AudioClip p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate576(object p0, out UnityEngine.Texture2D p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate577(object p0, out UnityEngine.GameObject p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate I18NResBundleConfigItem __Gen_Hotfix_Delegate578(object p0, object p1);
    [HotfixDelegate]
    public delegate II18NResourceRetriever __Gen_Hotfix_Delegate579(object p0);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate58(object p0, ActivityType p1);
    /// <summary>
    /// pb.I18NLocalConfig differs from the I18NLocalConfig returned by Delegate569. The namespace
    /// prefix makes them distinct types, so each needs its own delegate.
    /// </summary>
    [HotfixDelegate]
    public delegate pb.I18NLocalConfig __Gen_Hotfix_Delegate580(object p0, object p1, object p2);
    /// <summary>
    /// Delegate581 to 589 take five parameters: a receiver plus four object arguments. They return
    /// bool, string, string[], Sprite, AudioClip, Texture2D, Font, GameObject or AssetBundle. Only
    /// the AudioClip form adds a trailing bool.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate581(object p0, object p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate582(object p0, object p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate string[] __Gen_Hotfix_Delegate583(object p0, object p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate UnityEngine.Sprite __Gen_Hotfix_Delegate584(object p0, object p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate UnityEngine.AudioClip __Gen_Hotfix_Delegate585(object p0, object p1, object p2, object p3, object p4, bool p5);
    [HotfixDelegate]
    public delegate UnityEngine.Texture2D __Gen_Hotfix_Delegate586(object p0, object p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate UnityEngine.Font __Gen_Hotfix_Delegate587(object p0, object p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate588(object p0, object p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate UnityEngine.AssetBundle __Gen_Hotfix_Delegate589(object p0, object p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate ActivityType __Gen_Hotfix_Delegate59(object p0, object p1);
    /// <summary>
    /// Delegates 590 and 591 take four objects, and 592 to 596 take three. These are shorter forms
    /// of the same result types, again with an extra bool only on the AudioClip variant.
    /// </summary>
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate590(object p0, object p1, object p2, object p3);
    [HotfixDelegate]
    public delegate string[] __Gen_Hotfix_Delegate591(object p0, object p1, object p2, object p3);
    [HotfixDelegate]
    public delegate UnityEngine.Texture2D __Gen_Hotfix_Delegate592(object p0, object p1, object p2);
    [HotfixDelegate]
    public delegate UnityEngine.Font __Gen_Hotfix_Delegate593(object p0, object p1, object p2);
    [HotfixDelegate]
    public delegate UnityEngine.AudioClip __Gen_Hotfix_Delegate594(object p0, object p1, object p2, bool p3);
    [HotfixDelegate]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate595(object p0, object p1, object p2);
    [HotfixDelegate]
    public delegate UnityEngine.AssetBundle __Gen_Hotfix_Delegate596(object p0, object p1, object p2);
    /// <summary>
    /// Ends with a Vector3 passed by value and returns an IEnumerator. Delegate598 returns a
    /// Vector3 from the object alone.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate597(object p0, object p1, UnityEngine.Vector3 p2);
    [HotfixDelegate]
    public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate598(object p0);
    /// <summary>
    /// Delegate599 is followed by Delegate6 and Delegate60 because "6" sorts before "60" and "599"
    /// before "6". Sequence numbers here are not in numeric order.
    /// </summary>
    [HotfixDelegate]
    public delegate IslandButton __Gen_Hotfix_Delegate599();
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate6(object p0);
    [HotfixDelegate]
    public delegate ActivityData __Gen_Hotfix_Delegate60(object p0, object p1, ActivityType p2, int p3);
    /// <summary>
    /// Returns UnityEngine.UI.Text chosen with a bool flag, so the bound function decides which
    /// Text to hand back.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.UI.Text __Gen_Hotfix_Delegate600(object p0, bool p1);
    [HotfixDelegate]
    public delegate ConfirmPanel __Gen_Hotfix_Delegate601();
    [HotfixDelegate]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate602(object p0, int p1);
    [HotfixDelegate]
    public delegate Shield __Gen_Hotfix_Delegate603(object p0);
    /// <summary>
    /// Delegates 604 to 607 take only ints, with no object slot. They return SerializableTransform,
    /// Vector3 or string. Delegate607 takes three ints.
    /// </summary>
    [HotfixDelegate]
    public delegate SerializableTransform __Gen_Hotfix_Delegate604(int p0, int p1);
    [HotfixDelegate]
    public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate605(int p0, int p1);
    [HotfixDelegate]
    public delegate UnityEngine.Vector3 __Gen_Hotfix_Delegate606(int p0);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate607(int p0, int p1, int p2);
    /// <summary>
    /// Returns Dictionary&lt;int, IslandConfigObject&gt;. Delegate609 returns a single
    /// IslandConfigObject for an int key.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<int, IslandConfigObject> __Gen_Hotfix_Delegate608(object p0);
    [HotfixDelegate]
    public delegate IslandConfigObject __Gen_Hotfix_Delegate609(object p0, int p1);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate61(object p0, object p1);
    [HotfixDelegate]
    public delegate pb.PlanetTiliItem __Gen_Hotfix_Delegate610(object p0);
    /// <summary>
    /// Returns an AssetBundle from a lone int, with no receiver slot.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.AssetBundle __Gen_Hotfix_Delegate611(int p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate612(object p0, object p1, UnityEngine.Vector3 p2);
    /// <summary>
    /// Delegate613 and 614 share object, float, float, object. They differ only in returning void
    /// or IEnumerator, and that difference is enough to need two types.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate613(object p0, float p1, float p2, object p3);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate614(object p0, float p1, float p2, object p3);
    [HotfixDelegate]
    public delegate StealData __Gen_Hotfix_Delegate615(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IslandCurseConfig> __Gen_Hotfix_Delegate616(object p0);
    [HotfixDelegate]
    public delegate RewardStatus __Gen_Hotfix_Delegate617(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate618(object p0, RewardStatus p1);
    /// <summary>
    /// Takes a long, which stays exact. An int-based signature would not match a method taking
    /// long.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate619(object p0, long p1, object p2);
    [HotfixDelegate]
    public delegate UnityEngine.Transform __Gen_Hotfix_Delegate62(object p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IslandCurseConfig> __Gen_Hotfix_Delegate620(object p0, int p1);
    /// <summary>
    /// Language.TextEffectType and Language.FontType are nested named types and stay exact.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate621(object p0, Language.TextEffectType p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate622(object p0, Language.FontType p1);
    /// <summary>
    /// Returns bool with an out string, the single-argument form of the pattern in Delegate573.
    /// </summary>
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate623(object p0, out string p1);
    [HotfixDelegate]
    public delegate string[] __Gen_Hotfix_Delegate624(object p0);
    /// <summary>
    /// Delegate625 and 626 build a Vector2 from an int, with or without a float. Neither has a
    /// receiver slot.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate625(int p0, float p1);
    [HotfixDelegate]
    public delegate UnityEngine.Vector2 __Gen_Hotfix_Delegate626(int p0);
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<string, string> __Gen_Hotfix_Delegate627();
    /// <summary>
    /// Takes a Platform value plus an object and returns Dictionary&lt;string, string&gt;.
    /// Delegate629 takes the Platform alone and returns string[].
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<string, string> __Gen_Hotfix_Delegate628(Platform p0, object p1);
    [HotfixDelegate]
    public delegate string[] __Gen_Hotfix_Delegate629(Platform p0);
    [HotfixDelegate]
    public delegate ActivityCenterUI __Gen_Hotfix_Delegate63();
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate630(object p0, UIConfirmResult p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate631(object p0, int p1, float p2);
    [HotfixDelegate]
    public delegate LoginMgr __Gen_Hotfix_Delegate632();
    [HotfixDelegate]
    public delegate ForbidLogin __Gen_Hotfix_Delegate633(object p0);
    /// <summary>
    /// Starts with an int and Vector3 and ends with an object, returning IEnumerator. There is no
    /// leading receiver slot.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate634(int p0, UnityEngine.Vector3 p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate635(object p0, object p1, UnityEngine.Vector3 p2, int p3);
    /// <summary>
    /// Returns a non-generic System.Collections.Hashtable keyed by nothing visible here. Its
    /// entries come back untyped.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Hashtable __Gen_Hotfix_Delegate636(object p0, int p1);
    [HotfixDelegate]
    public delegate UnityEngine.SystemLanguage __Gen_Hotfix_Delegate637();
    [HotfixDelegate]
    public delegate IOSNative __Gen_Hotfix_Delegate638();
    [HotfixDelegate]
    public delegate GuideAudioPlayer __Gen_Hotfix_Delegate639();
    [HotfixDelegate]
    public delegate ActButtonBase __Gen_Hotfix_Delegate64(object p0, object p1);
    [HotfixDelegate]
    public delegate GuideClickTarget __Gen_Hotfix_Delegate640(object p0);
    /// <summary>
    /// Signatures from here use Vector3, Vector4 and Color by value. Delegate645 turns two Vector3
    /// values into a Vector4.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate641(object p0, object p1, float p2, UnityEngine.Vector3 p3);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate642(object p0, object p1, bool p2, float p3, float p4);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate643(object p0, UnityEngine.Vector2 p1, object p2);
    [HotfixDelegate]
    public delegate UnityEngine.Vector4 __Gen_Hotfix_Delegate644(object p0);
    [HotfixDelegate]
    public delegate UnityEngine.Vector4 __Gen_Hotfix_Delegate645(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2);
    /// <summary>
    /// Carries two Vector4 values and a Color by value after two objects.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate646(object p0, object p1, UnityEngine.Vector4 p2, UnityEngine.Vector4 p3, UnityEngine.Color p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate647(object p0, object p1, bool p2, float p3, object p4);
    [HotfixDelegate]
    public delegate pb.IslandNewsMsg __Gen_Hotfix_Delegate648(object p0, object p1);
    [HotfixDelegate]
    public delegate pb.IslandNewsConfig __Gen_Hotfix_Delegate649(object p0, object p1);
    [HotfixDelegate]
    public delegate ActButtonBase __Gen_Hotfix_Delegate65(object p0, object p1, object p2);
    /// <summary>
    /// An int sits between the receiver and three objects, so argument positions do not follow a
    /// single type-first rule.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate650(object p0, int p1, object p2, object p3, object p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate651(object p0, UnityEngine.Vector3 p1, float p2, float p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate652(object p0, int p1, float p2, float p3);
    [HotfixDelegate]
    public delegate UISkillSelector __Gen_Hotfix_Delegate653();
    [HotfixDelegate]
    public delegate PetModel __Gen_Hotfix_Delegate654();
    /// <summary>
    /// Takes an int with no receiver and returns a Transform. Delegate657 has no parameters and
    /// returns a PetCameraController.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.Transform __Gen_Hotfix_Delegate655(int p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate656(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, float p3);
    [HotfixDelegate]
    public delegate PetCameraController __Gen_Hotfix_Delegate657();
    /// <summary>
    /// Returns a Texture chosen by an int and a bool. Delegate679 uses an int and an object
    /// instead.
    /// </summary>
    [HotfixDelegate]
    public delegate UnityEngine.Texture __Gen_Hotfix_Delegate658(object p0, int p1, bool p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate659(object p0, int p1, bool p2, UnityEngine.Vector3 p3, float p4);
    [HotfixDelegate]
    public delegate UnityEngine.Transform __Gen_Hotfix_Delegate66(object p0, ActivityType p1);
    /// <summary>
    /// motionType is written in lower case as it stands and, like the other named types, keeps its
    /// exact type.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate660(object p0, int p1, motionType p2);
    /// <summary>
    /// Has three Vector3 values before two objects and no receiver slot. Delegate662 takes a
    /// receiver, three Vector3 values and four objects.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate661(UnityEngine.Vector3 p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, object p3, object p4);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate662(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, UnityEngine.Vector3 p3, object p4, object p5, object p6, object p7);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate663(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2);
    /// <summary>
    /// Delegates 665 to 668 form getter and setter pairs over PetSkillType and PetUseScene. Each
    /// pair needs two types because the return and parameter lists differ.
    /// </summary>
    [HotfixDelegate]
    public delegate UserPropertyData __Gen_Hotfix_Delegate664(object p0);
    [HotfixDelegate]
    public delegate PetSkillType __Gen_Hotfix_Delegate665(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate666(object p0, PetSkillType p1);
    [HotfixDelegate]
    public delegate PetUseScene __Gen_Hotfix_Delegate667(object p0);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate668(object p0, PetUseScene p1);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate669(UnityEngine.Vector3 p0, UnityEngine.Vector3 p1, int p2);
    [HotfixDelegate]
    public delegate UnityEngine.RectTransform __Gen_Hotfix_Delegate67(object p0, object p1);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate670(UnityEngine.Vector3 p0, float p1);
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate671(object p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, int p3);
    [HotfixDelegate]
    public delegate PetMgr __Gen_Hotfix_Delegate672();
    /// <summary>
    /// Delegate673 looks up PetData by int and Delegate674 by PetStatus. Delegate675 and 676 test
    /// or assign a PetStatus.
    /// </summary>
    [HotfixDelegate]
    public delegate PetData __Gen_Hotfix_Delegate673(object p0, int p1);
    [HotfixDelegate]
    public delegate PetData __Gen_Hotfix_Delegate674(object p0, PetStatus p1);
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate675(object p0, PetStatus p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate676(object p0, int p1, PetStatus p2);
    /// <summary>
    /// Carries a Vector3, a Quaternion and a float by value after two objects. The Quaternion stays
    /// exact like the other Unity structs.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate677(object p0, object p1, UnityEngine.Vector3 p2, UnityEngine.Quaternion p3, float p4);
    [HotfixDelegate]
    public delegate PetModel __Gen_Hotfix_Delegate678(object p0);
    [HotfixDelegate]
    public delegate UnityEngine.Texture __Gen_Hotfix_Delegate679(object p0, int p1, object p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate68(object p0, bool p1, bool p2, bool p3);
    /// <summary>
    /// Takes a bool and a Vector3 after the receiver and returns void. It sorts last here since
    /// "680" follows "68" and "679".
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate680(object p0, bool p1, UnityEngine.Vector3 p2);
}
