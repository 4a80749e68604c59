/*
 * Declares protobuf-net contracts for client configuration lists, localisation bundle settings,
 * key-value pairs, reward data, request and response heads, feed images and the friend-help reply.
 * Each scalar member keeps a nullable or null backing field, so the serializer can tell an unset
 * field from one set to its default. The getters hide that by returning "" or 0, while each
 * ShouldSerialize method reports the raw presence and each Reset method clears it. Repeated
 * members are lists created in the constructor behind private setters, so they are never null on a
 * new object and decoded items are added into them. Every class holds an extension object for
 * unrecognised field numbers.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using proto = global::ProtoBuf;
using pbproto = global::pb;
using stt = global::System.Text;
using sts = global::System.Threading;
using st = global::System;
using scg = global::System.Collections.Generic;
using sc = global::System.ComponentModel;

namespace pb {
  /// <summary>
  /// Holds one repeated list of ClientGeneralConfig entries at tag 1. An empty list writes no
  /// bytes, so an empty payload decodes to an empty list, not null.
  /// </summary>
  [proto::ProtoContract()]
  public class ClientGeneralConfigAry : proto::IExtensible {
    private scg::List<global::pb.ClientGeneralConfig> ary_;

    /// <summary>
    /// Creating the list here lets callers Add without a null check, and gives the deserializer an
    /// existing instance to append decoded entries to.
    /// </summary>
    public ClientGeneralConfigAry() {
      ary = new scg::List<global::pb.ClientGeneralConfig>();
    }

    /// <summary>
    /// The number is the wire tag. Renaming the property is harmless, but changing the tag breaks
    /// reading data from any peer that still uses tag 1.
    /// </summary>
    [proto::ProtoMember(1)]
    public scg::List<global::pb.ClientGeneralConfig> ary {
      get { return ary_; }
      // The private setter pins the list instance for outside code. To empty it, call Clear rather
      // than assigning a new list.
      private set { ary_ = value; }
    }

    /// <summary>
    /// Field numbers not declared on this contract are parked here during deserialization and
    /// written back on serialization.
    /// </summary>
    private proto::IExtension __pbn__extensionData;
    /// <summary>
    /// With createIfMissing false this hands back the stored extension, which stays null if no
    /// unknown field was ever seen.
    /// </summary>
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  /// <summary>
  /// A single string pair: key at tag 1 and value at tag 2.
  /// </summary>
  [proto::ProtoContract()]
  public class ClientGeneralConfig : proto::IExtensible {
    private string __pbn__key;
    private string __pbn__value;

    [proto::ProtoMember(1)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string key {
      // An unset key reads as "", so this getter cannot tell absent from empty. ShouldSerializekey
      // makes that distinction.
      get { return __pbn__key ?? ""; }
      set { __pbn__key = value; }
    }
    /// <summary>
    /// True after any assignment, even of "", so an explicitly empty key is written while a
    /// never-set one is skipped.
    /// </summary>
    public bool ShouldSerializekey() { return __pbn__key != null; }
    /// <summary>
    /// Returns the key to the unset state: it is then omitted on write and reads as "" again.
    /// </summary>
    public void Resetkey() { __pbn__key = null; }
    [proto::ProtoMember(2)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string value {
      get { return __pbn__value ?? ""; }
      set { __pbn__value = value; }
    }
    public bool ShouldSerializevalue() { return __pbn__value != null; }
    public void Resetvalue() { __pbn__value = null; }

    private proto::IExtension __pbn__extensionData;
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  /// <summary>
  /// Six string settings for one localisation bundle, with separate Android and iOS resource paths
  /// at tags 2 and 3. A platform path that was never set reads as "" and is left off the wire.
  /// </summary>
  [proto::ProtoContract()]
  public class I18NBundleConfigItem : proto::IExtensible {
    private string __pbn__name;
    private string __pbn__resourcePath_Android;
    private string __pbn__resourcePath_iOS;
    private string __pbn__retrieverType;
    private string __pbn__unpackerType;
    private string __pbn__loadPolicy;

    [proto::ProtoMember(1)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string name {
      get { return __pbn__name ?? ""; }
      set { __pbn__name = value; }
    }
    public bool ShouldSerializename() { return __pbn__name != null; }
    public void Resetname() { __pbn__name = null; }
    [proto::ProtoMember(2)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string resourcePath_Android {
      // Example: assigning "" sets the backing field to a non-null value, so
      // ShouldSerializeresourcePath_Android turns true and tag 2 is written with zero length.
      // Calling ResetresourcePath_Android afterwards turns it false again.
      get { return __pbn__resourcePath_Android ?? ""; }
      set { __pbn__resourcePath_Android = value; }
    }
    public bool ShouldSerializeresourcePath_Android() { return __pbn__resourcePath_Android != null; }
    public void ResetresourcePath_Android() { __pbn__resourcePath_Android = null; }
    [proto::ProtoMember(3)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string resourcePath_iOS {
      // Reading this never returns null, so string methods can be called on it directly even for a
      // message decoded without tag 3.
      get { return __pbn__resourcePath_iOS ?? ""; }
      set { __pbn__resourcePath_iOS = value; }
    }
    public bool ShouldSerializeresourcePath_iOS() { return __pbn__resourcePath_iOS != null; }
    public void ResetresourcePath_iOS() { __pbn__resourcePath_iOS = null; }
    [proto::ProtoMember(4)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string retrieverType {
      get { return __pbn__retrieverType ?? ""; }
      set { __pbn__retrieverType = value; }
    }
    public bool ShouldSerializeretrieverType() { return __pbn__retrieverType != null; }
    public void ResetretrieverType() { __pbn__retrieverType = null; }
    [proto::ProtoMember(5)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string unpackerType {
      get { return __pbn__unpackerType ?? ""; }
      set { __pbn__unpackerType = value; }
    }
    public bool ShouldSerializeunpackerType() { return __pbn__unpackerType != null; }
    public void ResetunpackerType() { __pbn__unpackerType = null; }
    [proto::ProtoMember(6)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string loadPolicy {
      get { return __pbn__loadPolicy ?? ""; }
      set { __pbn__loadPolicy = value; }
    }
    /// <summary>
    /// Like the other five strings here, loadPolicy is free text. Nothing in this class checks its
    /// contents.
    /// </summary>
    public bool ShouldSerializeloadPolicy() { return __pbn__loadPolicy != null; }
    public void ResetloadPolicy() { __pbn__loadPolicy = null; }

    private proto::IExtension __pbn__extensionData;
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  /// <summary>
  /// Container for I18NBundleConfigItem entries at tag 1. Each item decodes as its own nested
  /// message, in the order it was written.
  /// </summary>
  [proto::ProtoContract()]
  public class I18NBundleConfig : proto::IExtensible {
    private scg::List<global::pb.I18NBundleConfigItem> ary_;

    public I18NBundleConfig() {
      ary = new scg::List<global::pb.I18NBundleConfigItem>();
    }

    [proto::ProtoMember(1)]
    public scg::List<global::pb.I18NBundleConfigItem> ary {
      get { return ary_; }
      private set { ary_ = value; }
    }

    private proto::IExtension __pbn__extensionData;
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  /// <summary>
  /// A lighter localisation entry than I18NBundleConfigItem: a name, a single resourcePath and a
  /// retrieverType, with no per-platform split.
  /// </summary>
  [proto::ProtoContract()]
  public class I18NLocalConfig : proto::IExtensible {
    private string __pbn__name;
    private string __pbn__resourcePath;
    private string __pbn__retrieverType;

    [proto::ProtoMember(1)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string name {
      get { return __pbn__name ?? ""; }
      set { __pbn__name = value; }
    }
    public bool ShouldSerializename() { return __pbn__name != null; }
    public void Resetname() { __pbn__name = null; }
    [proto::ProtoMember(2)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string resourcePath {
      get { return __pbn__resourcePath ?? ""; }
      set { __pbn__resourcePath = value; }
    }
    public bool ShouldSerializeresourcePath() { return __pbn__resourcePath != null; }
    public void ResetresourcePath() { __pbn__resourcePath = null; }
    [proto::ProtoMember(3)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string retrieverType {
      get { return __pbn__retrieverType ?? ""; }
      set { __pbn__retrieverType = value; }
    }
    public bool ShouldSerializeretrieverType() { return __pbn__retrieverType != null; }
    public void ResetretrieverType() { __pbn__retrieverType = null; }

    private proto::IExtension __pbn__extensionData;
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  /// <summary>
  /// Groups a version string at tag 1 with the I18NLocalConfig entries at tag 2 that belong to it.
  /// </summary>
  [proto::ProtoContract()]
  public class I18NVersionLocalConfig : proto::IExtensible {
    private string __pbn__version;
    private scg::List<global::pb.I18NLocalConfig> ary_;

    public I18NVersionLocalConfig() {
      ary = new scg::List<global::pb.I18NLocalConfig>();
    }

    [proto::ProtoMember(1)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string version {
      // An unset version reads as "". Code that compares versions should check
      // ShouldSerializeversion first if it must reject messages without one.
      get { return __pbn__version ?? ""; }
      set { __pbn__version = value; }
    }
    public bool ShouldSerializeversion() { return __pbn__version != null; }
    public void Resetversion() { __pbn__version = null; }
    /// <summary>
    /// Set only through the constructor, so ary is non-null even when the version field is absent.
    /// </summary>
    [proto::ProtoMember(2)]
    public scg::List<global::pb.I18NLocalConfig> ary {
      get { return ary_; }
      private set { ary_ = value; }
    }

    private proto::IExtension __pbn__extensionData;
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  /// <summary>
  /// Outer list of I18NVersionLocalConfig groups. Each group keeps its own inner list, so entries
  /// are nested two levels deep.
  /// </summary>
  [proto::ProtoContract()]
  public class I18NVersionLocalConfigAry : proto::IExtensible {
    private scg::List<global::pb.I18NVersionLocalConfig> ary_;

    public I18NVersionLocalConfigAry() {
      ary = new scg::List<global::pb.I18NVersionLocalConfig>();
    }

    [proto::ProtoMember(1)]
    public scg::List<global::pb.I18NVersionLocalConfig> ary {
      get { return ary_; }
      private set { ary_ = value; }
    }

    private proto::IExtension __pbn__extensionData;
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  /// <summary>
  /// Both key and value are held as uint? and exposed as uint, so they range from 0 to 4294967295
  /// and an unset one reads as 0.
  /// </summary>
  [proto::ProtoContract()]
  public class KeyValuePairIntInt : proto::IExtensible {
    private uint? __pbn__key;
    private uint? __pbn__value;

    [proto::ProtoMember(1)]
    public uint key {
      // GetValueOrDefault gives 0 for an unset key. An explicit key = 0 still sets HasValue, so it
      // is written.
      get { return __pbn__key.GetValueOrDefault(); }
      set { __pbn__key = value; }
    }
    /// <summary>
    /// Presence comes from HasValue, not from the value being non-zero.
    /// </summary>
    public bool ShouldSerializekey() { return __pbn__key.HasValue; }
    public void Resetkey() { __pbn__key = null; }
    [proto::ProtoMember(2)]
    public uint value {
      get { return __pbn__value.GetValueOrDefault(); }
      set { __pbn__value = value; }
    }
    public bool ShouldSerializevalue() { return __pbn__value.HasValue; }
    public void Resetvalue() { __pbn__value = null; }

    private proto::IExtension __pbn__extensionData;
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  /// <summary>
  /// String counterpart of KeyValuePairIntInt, with the same tags: key at 1 and value at 2.
  /// </summary>
  [proto::ProtoContract()]
  public class KeyValuePairStringString : proto::IExtensible {
    private string __pbn__key;
    private string __pbn__value;

    [proto::ProtoMember(1)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string key {
      get { return __pbn__key ?? ""; }
      set { __pbn__key = value; }
    }
    public bool ShouldSerializekey() { return __pbn__key != null; }
    public void Resetkey() { __pbn__key = null; }
    [proto::ProtoMember(2)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string value {
      get { return __pbn__value ?? ""; }
      set { __pbn__value = value; }
    }
    public bool ShouldSerializevalue() { return __pbn__value != null; }
    public void Resetvalue() { __pbn__value = null; }

    private proto::IExtension __pbn__extensionData;
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  /// <summary>
  /// Three independent repeated fields: amount and reward, both lists of CommonRewardItem at tags 1
  /// and 2, and isChange, a list of strings at tag 3. Nothing here ties their counts or orders
  /// together.
  /// </summary>
  [proto::ProtoContract()]
  public class CommonRewardData : proto::IExtensible {
    private scg::List<global::pb.CommonRewardItem> amount_;
    private scg::List<global::pb.CommonRewardItem> reward_;
    private scg::List<string> isChange_;

    /// <summary>
    /// All three lists are created up front, so a reply carrying only reward still yields empty,
    /// non-null amount and isChange.
    /// </summary>
    public CommonRewardData() {
      amount = new scg::List<global::pb.CommonRewardItem>();
      reward = new scg::List<global::pb.CommonRewardItem>();
      isChange = new scg::List<string>();
    }

    [proto::ProtoMember(1)]
    public scg::List<global::pb.CommonRewardItem> amount {
      get { return amount_; }
      private set { amount_ = value; }
    }
    [proto::ProtoMember(2)]
    public scg::List<global::pb.CommonRewardItem> reward {
      get { return reward_; }
      private set { reward_ = value; }
    }
    [proto::ProtoMember(3)]
    public scg::List<string> isChange {
      get { return isChange_; }
      private set { isChange_ = value; }
    }

    private proto::IExtension __pbn__extensionData;
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  /// <summary>
  /// One reward entry. num and maxNum are 64-bit while param is 32-bit, so putting a long into
  /// param needs an explicit cast.
  /// </summary>
  [proto::ProtoContract()]
  public class CommonRewardItem : proto::IExtensible {
    private string __pbn__type;
    private long? __pbn__num;
    private int? __pbn__param;
    private long? __pbn__maxNum;
    private string __pbn__img;

    [proto::ProtoMember(1)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string type {
      get { return __pbn__type ?? ""; }
      set { __pbn__type = value; }
    }
    public bool ShouldSerializetype() { return __pbn__type != null; }
    public void Resettype() { __pbn__type = null; }
    [proto::ProtoMember(2)]
    public long num {
      // num reads as 0 both when absent and when sent as 0. ShouldSerializenum separates the two
      // cases.
      get { return __pbn__num.GetValueOrDefault(); }
      set { __pbn__num = value; }
    }
    public bool ShouldSerializenum() { return __pbn__num.HasValue; }
    public void Resetnum() { __pbn__num = null; }
    [proto::ProtoMember(3)]
    public int param {
      get { return __pbn__param.GetValueOrDefault(); }
      set { __pbn__param = value; }
    }
    public bool ShouldSerializeparam() { return __pbn__param.HasValue; }
    public void Resetparam() { __pbn__param = null; }
    [proto::ProtoMember(4)]
    public long maxNum {
      // maxNum is stored independently of num. Nothing in this class keeps num at or below it.
      get { return __pbn__maxNum.GetValueOrDefault(); }
      set { __pbn__maxNum = value; }
    }
    public bool ShouldSerializemaxNum() { return __pbn__maxNum.HasValue; }
    public void ResetmaxNum() { __pbn__maxNum = null; }
    [proto::ProtoMember(5)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string img {
      // img follows the same "" fallback as type, so an entry with no image reads as an empty
      // string.
      get { return __pbn__img ?? ""; }
      set { __pbn__img = value; }
    }
    public bool ShouldSerializeimg() { return __pbn__img != null; }
    public void Resetimg() { __pbn__img = null; }

    private proto::IExtension __pbn__extensionData;
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  /// <summary>
  /// Header for an outgoing request: five strings, an unsigned uid and a language enum, each
  /// written only once it has been assigned.
  /// </summary>
  [proto::ProtoContract()]
  public class RequestHead : proto::IExtensible {
    private string __pbn__mtkey;
    private string __pbn__skey;
    private uint? __pbn__uid;
    private string __pbn__version;
    private string __pbn__device;
    private string __pbn__channel;
    private global::pb.LANGUAGE_TYPE? __pbn__language;

    [proto::ProtoMember(1)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string mtkey {
      get { return __pbn__mtkey ?? ""; }
      set { __pbn__mtkey = value; }
    }
    public bool ShouldSerializemtkey() { return __pbn__mtkey != null; }
    public void Resetmtkey() { __pbn__mtkey = null; }
    [proto::ProtoMember(2)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string skey {
      get { return __pbn__skey ?? ""; }
      set { __pbn__skey = value; }
    }
    public bool ShouldSerializeskey() { return __pbn__skey != null; }
    public void Resetskey() { __pbn__skey = null; }
    [proto::ProtoMember(3)]
    public uint uid {
      // An unset uid reads as 0. Assigning 0 explicitly still causes tag 3 to be written.
      get { return __pbn__uid.GetValueOrDefault(); }
      set { __pbn__uid = value; }
    }
    public bool ShouldSerializeuid() { return __pbn__uid.HasValue; }
    public void Resetuid() { __pbn__uid = null; }
    [proto::ProtoMember(4)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string version {
      get { return __pbn__version ?? ""; }
      set { __pbn__version = value; }
    }
    public bool ShouldSerializeversion() { return __pbn__version != null; }
    public void Resetversion() { __pbn__version = null; }
    [proto::ProtoMember(5)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string device {
      get { return __pbn__device ?? ""; }
      set { __pbn__device = value; }
    }
    public bool ShouldSerializedevice() { return __pbn__device != null; }
    public void Resetdevice() { __pbn__device = null; }
    [proto::ProtoMember(6)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string channel {
      get { return __pbn__channel ?? ""; }
      set { __pbn__channel = value; }
    }
    public bool ShouldSerializechannel() { return __pbn__channel != null; }
    public void Resetchannel() { __pbn__channel = null; }
    [proto::ProtoMember(7)]
    [global::System.ComponentModel.DefaultValueAttribute(global::pb.LANGUAGE_TYPE.LANGUAGE_NONE)]
    public global::pb.LANGUAGE_TYPE language {
      // When language was never set, the getter falls back to LANGUAGE_NONE, matching the
      // DefaultValue attribute. An explicit LANGUAGE_NONE still sets HasValue and is written.
      get { return __pbn__language ?? global::pb.LANGUAGE_TYPE.LANGUAGE_NONE; }
      set { __pbn__language = value; }
    }
    /// <summary>
    /// Resetlanguage clears this back to false, which omits tag 7 entirely.
    /// </summary>
    public bool ShouldSerializelanguage() { return __pbn__language.HasValue; }
    public void Resetlanguage() { __pbn__language = null; }

    private proto::IExtension __pbn__extensionData;
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  /// <summary>
  /// Reply header pairing a signed ret at tag 1 with an unsigned seqNumber at tag 2. Both read as 0
  /// when absent.
  /// </summary>
  [proto::ProtoContract()]
  public class ResponseHead : proto::IExtensible {
    private int? __pbn__ret;
    private uint? __pbn__seqNumber;

    [proto::ProtoMember(1)]
    public int ret {
      // Because ret is signed, negative values round-trip as they are. An absent ret is
      // indistinguishable from 0 through this getter.
      get { return __pbn__ret.GetValueOrDefault(); }
      set { __pbn__ret = value; }
    }
    public bool ShouldSerializeret() { return __pbn__ret.HasValue; }
    public void Resetret() { __pbn__ret = null; }
    [proto::ProtoMember(2)]
    public uint seqNumber {
      get { return __pbn__seqNumber.GetValueOrDefault(); }
      set { __pbn__seqNumber = value; }
    }
    public bool ShouldSerializeseqNumber() { return __pbn__seqNumber.HasValue; }
    public void ResetseqNumber() { __pbn__seqNumber = null; }

    private proto::IExtension __pbn__extensionData;
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  /// <summary>
  /// A shareKey string at tag 1 plus a repeated string list at tag 2. Each list element is written
  /// as its own tag-2 entry, and their order is kept.
  /// </summary>
  [proto::ProtoContract()]
  public class FBFeedImageConfig : proto::IExtensible {
    private string __pbn__shareKey;
    private scg::List<string> imgList_;

    public FBFeedImageConfig() {
      imgList = new scg::List<string>();
    }

    [proto::ProtoMember(1)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string shareKey {
      // Unset shareKey reads as "". Code looking up configs by this key will match an entry with
      // no key when it searches for "".
      get { return __pbn__shareKey ?? ""; }
      set { __pbn__shareKey = value; }
    }
    public bool ShouldSerializeshareKey() { return __pbn__shareKey != null; }
    public void ResetshareKey() { __pbn__shareKey = null; }
    [proto::ProtoMember(2)]
    public scg::List<string> imgList {
      get { return imgList_; }
      private set { imgList_ = value; }
    }

    private proto::IExtension __pbn__extensionData;
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  /// <summary>
  /// Container of FBFeedImageConfig entries. Several entries may share a shareKey, since nothing
  /// here enforces uniqueness.
  /// </summary>
  [proto::ProtoContract()]
  public class FBFeedImageConfigAry : proto::IExtensible {
    private scg::List<global::pb.FBFeedImageConfig> ary_;

    public FBFeedImageConfigAry() {
      ary = new scg::List<global::pb.FBFeedImageConfig>();
    }

    [proto::ProtoMember(1)]
    public scg::List<global::pb.FBFeedImageConfig> ary {
      get { return ary_; }
      private set { ary_ = value; }
    }

    private proto::IExtension __pbn__extensionData;
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  /// <summary>
  /// Entry for one friend-help record. type and uid are signed int here, while time is an unsigned
  /// 32-bit value.
  /// </summary>
  [proto::ProtoContract()]
  public class FriendHelpItem : proto::IExtensible {
    private int? __pbn__type;
    private int? __pbn__uid;
    private uint? __pbn__time;
    private string __pbn__fbPic;
    private string __pbn__name;

    [proto::ProtoMember(1)]
    public int type {
      get { return __pbn__type.GetValueOrDefault(); }
      set { __pbn__type = value; }
    }
    public bool ShouldSerializetype() { return __pbn__type.HasValue; }
    public void Resettype() { __pbn__type = null; }
    [proto::ProtoMember(2)]
    public int uid {
      get { return __pbn__uid.GetValueOrDefault(); }
      set { __pbn__uid = value; }
    }
    public bool ShouldSerializeuid() { return __pbn__uid.HasValue; }
    public void Resetuid() { __pbn__uid = null; }
    [proto::ProtoMember(3)]
    public uint time {
      // An unset time reads as 0, the same as an explicit zero. ShouldSerializetime tells them
      // apart.
      get { return __pbn__time.GetValueOrDefault(); }
      set { __pbn__time = value; }
    }
    public bool ShouldSerializetime() { return __pbn__time.HasValue; }
    public void Resettime() { __pbn__time = null; }
    [proto::ProtoMember(4)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string fbPic {
      get { return __pbn__fbPic ?? ""; }
      set { __pbn__fbPic = value; }
    }
    public bool ShouldSerializefbPic() { return __pbn__fbPic != null; }
    public void ResetfbPic() { __pbn__fbPic = null; }
    [proto::ProtoMember(5)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string name {
      get { return __pbn__name ?? ""; }
      set { __pbn__name = value; }
    }
    public bool ShouldSerializename() { return __pbn__name != null; }
    public void Resetname() { __pbn__name = null; }

    private proto::IExtension __pbn__extensionData;
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  //帮助好友
  [proto::ProtoContract()]
  public class FriendHelpRsp : proto::IExtensible {
    /// <summary>
    /// Reply fields: ret at tag 1, an optional reward payload at tag 2, then multiple, siteuid,
    /// friSrc and limitType at tags 3 to 6. The numeric ones read as 0 when absent.
    /// </summary>
    private int? __pbn__ret;
    private int? __pbn__multiple;
    private string __pbn__siteuid;
    private int? __pbn__friSrc;
    private int? __pbn__limitType;

    [proto::ProtoMember(1)]
    public int ret {
      get { return __pbn__ret.GetValueOrDefault(); }
      set { __pbn__ret = value; }
    }
    public bool ShouldSerializeret() { return __pbn__ret.HasValue; }
    public void Resetret() { __pbn__ret = null; }
    /// <summary>
    /// A plain auto-property with no presence method. It stays null until it is set or decoded, so
    /// callers must null-check before touching its lists, and a null value is not written.
    /// </summary>
    [proto::ProtoMember(2)]
    public global::pb.CommonRewardData data { get; set; }
    [proto::ProtoMember(3)]
    public int multiple {
      get { return __pbn__multiple.GetValueOrDefault(); }
      set { __pbn__multiple = value; }
    }
    public bool ShouldSerializemultiple() { return __pbn__multiple.HasValue; }
    public void Resetmultiple() { __pbn__multiple = null; }
    [proto::ProtoMember(4)]
    [global::System.ComponentModel.DefaultValueAttribute("")]
    public string siteuid {
      // siteuid is a string, unlike the numeric uid fields elsewhere here. An absent one reads as
      // "".
      get { return __pbn__siteuid ?? ""; }
      set { __pbn__siteuid = value; }
    }
    public bool ShouldSerializesiteuid() { return __pbn__siteuid != null; }
    public void Resetsiteuid() { __pbn__siteuid = null; }
    [proto::ProtoMember(5)]
    public int friSrc {
      get { return __pbn__friSrc.GetValueOrDefault(); }
      set { __pbn__friSrc = value; }
    }
    public bool ShouldSerializefriSrc() { return __pbn__friSrc.HasValue; }
    public void ResetfriSrc() { __pbn__friSrc = null; }
    [proto::ProtoMember(6)]
    public int limitType {
      // Like the other int fields, limitType reads as 0 when tag 6 is missing.
      get { return __pbn__limitType.GetValueOrDefault(); }
      set { __pbn__limitType = value; }
    }
    public bool ShouldSerializelimitType() { return __pbn__limitType.HasValue; }
    public void ResetlimitType() { __pbn__limitType = null; }

    private proto::IExtension __pbn__extensionData;
    /// <summary>
    /// Keeps any fields beyond tag 6 that the reply carries, so re-serializing this object writes
    /// them back unchanged.
    /// </summary>
    proto::IExtension proto::IExtensible.GetExtensionObject(bool createIfMissing)
      => proto::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  
}

#endregion
