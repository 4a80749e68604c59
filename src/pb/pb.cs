/*
 * Defines protobuf-net message contracts for config tables and team-state records, which
 * protobuf-net turns to and from the protobuf wire format. Each scalar or string field sits on a
 * nullable private backing field, so the object can tell "never set" apart from "set to the
 * default". The library asks the matching ShouldSerializeX method whether to write that field, and
 * ResetX returns the field to the unset state. Each class whose name ends in Ary wraps one
 * repeated field 1 holding a list of the matching config message. Team info nests member, captain
 * and base-info messages by reference.
 */
namespace pb {
  /// <summary>
  /// Config message with a repeated unsigned list at tag 1 and an optional planet id at tag 2; the
  /// tag numbers, not the property order, fix the wire layout.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class MoneyWheelShowConfig : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Holds wire fields whose tags this contract does not declare, so decoding and then encoding
    /// keeps them instead of dropping them; it stays null until the library asks for it with
    /// createIfMissing set.
    /// </summary>
    private global::ProtoBuf.IExtension __pbn__extensionData;
    public MoneyWheelShowConfig() {
      // The list is built here because its setter is private; the deserializer adds decoded
      // elements to this existing instance, so rand is never null, and decoding twice into the
      // same object appends the second payload's values after the first.
      rand = new global::System.Collections.Generic.List<uint>();
    }
    /// <summary>
    /// Explicit IExtensible member that protobuf-net calls to reach the unknown-field store;
    /// passing false for createIfMissing lets it look without allocating.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    /// <summary>
    /// TwosComplement on an unsigned type is the plain varint encoding; the member is not marked
    /// packed, so each element is written with its own tag-1 key.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"rand", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<uint> rand { get; private set; }
   
    /// <summary>
    /// Null here means the field was absent or reset; any non-null value, zero included, counts as
    /// present.
    /// </summary>
    private uint? __pbn__planetId;
    [global::ProtoBuf.ProtoMember(2, Name=@"planetId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint planetId {
      // Reads as 0 when unset, so callers that must tell a real 0 from "absent" have to use
      // ShouldSerializeplanetId instead of this getter.
      get { return __pbn__planetId ?? default(uint); }
      set { __pbn__planetId = value; }
    }
    /// <summary>
    /// protobuf-net calls this by naming convention before writing tag 2; for example, a new object
    /// is not written, but after planetId = 0 it is written as tag 2 with value 0.
    /// </summary>
    public bool ShouldSerializeplanetId() { return __pbn__planetId != null; }
    /// <summary>
    /// Clears presence so the field is left out of the next serialization and the getter falls back
    /// to 0.
    /// </summary>
    public void ResetplanetId() { __pbn__planetId = null; }
  }

  /// <summary>
  /// Table wrapper whose only content is the repeated AttackWheelShowConfig entries at tag 1; an
  /// empty list writes nothing.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class AttackWheelShowConfigAry : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    public AttackWheelShowConfigAry() {
      // Same always-non-null, append-on-decode list rule as the other constructor-built lists
      // here.
      ary = new global::System.Collections.Generic.List<AttackWheelShowConfig>();
    }
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    [global::ProtoBuf.ProtoMember(1, Name=@"ary", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<AttackWheelShowConfig> ary { get; private set; }
  }
  /// <summary>
  /// Per-planet attack wheel entry; the tags are reversed compared with MoneyWheelShowConfig
  /// (planetId 1, rand 2), so bytes of one type cannot be decoded as the other.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class AttackWheelShowConfig : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    public AttackWheelShowConfig() {
      rand = new global::System.Collections.Generic.List<AttackWheelShowItem>();
    }
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    /// <summary>
    /// Presence-tracked like the other optional scalars: the getter yields 0 when null, and
    /// ShouldSerializeplanetId decides whether tag 1 is emitted.
    /// </summary>
    private uint? __pbn__planetId;
    [global::ProtoBuf.ProtoMember(1, Name=@"planetId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint planetId {
      get { return __pbn__planetId ?? default(uint); }
      set { __pbn__planetId = value; }
    }
    public bool ShouldSerializeplanetId() { return __pbn__planetId != null; }
    public void ResetplanetId() { __pbn__planetId = null; }
    /// <summary>
    /// Each AttackWheelShowItem is written as its own length-delimited tag-2 entry, and list order
    /// is kept on the wire.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"rand", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<AttackWheelShowItem> rand { get; private set; }
  }

  /// <summary>
  /// Key/value item with no constructor, since it has no list to create; both fields start unset.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class AttackWheelShowItem : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    /// <summary>
    /// An unset value reads as 0 and is skipped on write; once assigned, even 0, it is written as
    /// tag 1.
    /// </summary>
    private uint? __pbn__value;
    [global::ProtoBuf.ProtoMember(1, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint value {
      get { return __pbn__value ?? default(uint); }
      set { __pbn__value = value; }
    }
    public bool ShouldSerializevalue() { return __pbn__value != null; }
    public void Resetvalue() { __pbn__value = null; }
    private string __pbn__key;
    /// <summary>
    /// The string getter returns "" when unset, and presence rests on null rather than content:
    /// after key = "" the ShouldSerializekey check is true and an empty tag-2 string is written.
    /// </summary>
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(2, Name=@"key", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string key {
      get { return __pbn__key ?? ""; }
      set { __pbn__key = value; }
    }
    /// <summary>
    /// Assigning null through the setter has the same effect as Resetkey, because both leave the
    /// backing field null.
    /// </summary>
    public bool ShouldSerializekey() { return __pbn__key != null; }
    public void Resetkey() { __pbn__key = null; }
  }
  /// <summary>
  /// Reward entry pairing a string type (tag 1) with a signed int amount (tag 2).
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class FamilyTaskRewardItem : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    private string __pbn__type;
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(1, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string type {
      get { return __pbn__type ?? ""; }
      set { __pbn__type = value; }
    }
    public bool ShouldSerializetype() { return __pbn__type != null; }
    public void Resettype() { __pbn__type = null; }
    private int? __pbn__value;
    /// <summary>
    /// The int is encoded as a standard int32 varint, not zigzag, so a negative amount such as -1
    /// is sign-extended and takes ten bytes on the wire, while 5 takes one.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int value {
      get { return __pbn__value ?? default(int); }
      set { __pbn__value = value; }
    }
    /// <summary>
    /// Presence check for tag 2: an unset amount is omitted and reads back as 0.
    /// </summary>
    public bool ShouldSerializevalue() { return __pbn__value != null; }
    public void Resetvalue() { __pbn__value = null; }
  }
  
  /// <summary>
  /// Reward row for one task group, carrying two independent lists: reward items at tag 2 and
  /// CommonRewardItem entries at tag 3.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class FamilyTaskRewardConfig : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    public FamilyTaskRewardConfig() {
      // Both lists are created here so callers can add to them directly; each grows by appending
      // when decoded.
      reward = new global::System.Collections.Generic.List<FamilyTaskRewardItem>();
      propReward = new global::System.Collections.Generic.List<CommonRewardItem>();
    }
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    /// <summary>
    /// Optional signed group key; 0 from the getter may mean unset, so check
    /// ShouldSerializetaskGroup where that matters.
    /// </summary>
    private int? __pbn__taskGroup;
    [global::ProtoBuf.ProtoMember(1, Name=@"taskGroup", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int taskGroup {
      get { return __pbn__taskGroup ?? default(int); }
      set { __pbn__taskGroup = value; }
    }
    public bool ShouldSerializetaskGroup() { return __pbn__taskGroup != null; }
    public void ResettaskGroup() { __pbn__taskGroup = null; }
    [global::ProtoBuf.ProtoMember(2, Name=@"reward", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<FamilyTaskRewardItem> reward { get; private set; }
    /// <summary>
    /// Tag 3 entries are length-delimited messages written in list order after the tag-2 rewards.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, Name=@"propReward", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<CommonRewardItem> propReward { get; private set; }
  }

  /// <summary>
  /// Table wrapper holding every FamilyTaskRewardConfig row at tag 1, with nothing enforcing unique
  /// taskGroup values across rows.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class FamilyTaskRewardConfigAry : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    public FamilyTaskRewardConfigAry() {
      ary = new global::System.Collections.Generic.List<FamilyTaskRewardConfig>();
    }
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    [global::ProtoBuf.ProtoMember(1, Name=@"ary", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<FamilyTaskRewardConfig> ary { get; private set; }
  }
  /// <summary>
  /// One level row of five independent optional signed ints at tags 1 to 5; the class applies no
  /// ordering or range rule between them.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class FamilyLevelConfig : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    private int? __pbn__level;
    [global::ProtoBuf.ProtoMember(1, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int level {
      get { return __pbn__level ?? default(int); }
      set { __pbn__level = value; }
    }
    public bool ShouldSerializelevel() { return __pbn__level != null; }
    public void Resetlevel() { __pbn__level = null; }
    /// <summary>
    /// Like every optional field here, an unset value reads 0 and is omitted on write, while an
    /// explicit 0 is written.
    /// </summary>
    private int? __pbn__signReward;
    [global::ProtoBuf.ProtoMember(2, Name=@"signReward", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int signReward {
      get { return __pbn__signReward ?? default(int); }
      set { __pbn__signReward = value; }
    }
    public bool ShouldSerializesignReward() { return __pbn__signReward != null; }
    public void ResetsignReward() { __pbn__signReward = null; }
    private int? __pbn__maxContribution;
    [global::ProtoBuf.ProtoMember(3, Name=@"maxContribution", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int maxContribution {
      get { return __pbn__maxContribution ?? default(int); }
      set { __pbn__maxContribution = value; }
    }
    public bool ShouldSerializemaxContribution() { return __pbn__maxContribution != null; }
    public void ResetmaxContribution() { __pbn__maxContribution = null; }
    /// <summary>
    /// Stored as a signed int, so negative values round-trip unchanged and are written as ten-byte
    /// varints.
    /// </summary>
    private int? __pbn__maxMember;
    [global::ProtoBuf.ProtoMember(4, Name=@"maxMember", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int maxMember {
      get { return __pbn__maxMember ?? default(int); }
      set { __pbn__maxMember = value; }
    }
    public bool ShouldSerializemaxMember() { return __pbn__maxMember != null; }
    public void ResetmaxMember() { __pbn__maxMember = null; }
    private int? __pbn__dinnerLevel;
    [global::ProtoBuf.ProtoMember(5, Name=@"dinnerLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int dinnerLevel {
      get { return __pbn__dinnerLevel ?? default(int); }
      set { __pbn__dinnerLevel = value; }
    }
    public bool ShouldSerializedinnerLevel() { return __pbn__dinnerLevel != null; }
    public void ResetdinnerLevel() { __pbn__dinnerLevel = null; }
  }

  /// <summary>
  /// Table wrapper for FamilyLevelConfig rows at tag 1; duplicate level values are kept as separate
  /// entries.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class FamilyLevelConfigAry : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    public FamilyLevelConfigAry() {
      ary = new global::System.Collections.Generic.List<FamilyLevelConfig>();
    }
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    [global::ProtoBuf.ProtoMember(1, Name=@"ary", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<FamilyLevelConfig> ary { get; private set; }
  }
  
  /// <summary>
  /// Map layout record: two strings, nine unsigned grid and coordinate fields at tags 3 to 11, and
  /// a string payload at tag 12, each presence-tracked on its own.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionMapConfig : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    private string __pbn__mapId;
    /// <summary>
    /// Unset reads as ""; ShouldSerializemapId reports presence, so an explicitly empty id is still
    /// written.
    /// </summary>
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(1, Name=@"mapId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string mapId {
      get { return __pbn__mapId ?? ""; }
      set { __pbn__mapId = value; }
    }
    public bool ShouldSerializemapId() { return __pbn__mapId != null; }
    public void ResetmapId() { __pbn__mapId = null; }
    /// <summary>
    /// Opaque version string; the class does not compare or parse it.
    /// </summary>
    private string __pbn__version;
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(2, Name=@"version", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string version {
      get { return __pbn__version ?? ""; }
      set { __pbn__version = value; }
    }
    public bool ShouldSerializeversion() { return __pbn__version != null; }
    public void Resetversion() { __pbn__version = null; }
    /// <summary>
    /// The dimension fields are stored independently, and nothing here checks them against each
    /// other or against the start and destination points.
    /// </summary>
    private uint? __pbn__totalWidth;
    [global::ProtoBuf.ProtoMember(3, Name=@"totalWidth", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint totalWidth {
      get { return __pbn__totalWidth ?? default(uint); }
      set { __pbn__totalWidth = value; }
    }
    public bool ShouldSerializetotalWidth() { return __pbn__totalWidth != null; }
    public void ResettotalWidth() { __pbn__totalWidth = null; }
    private uint? __pbn__totalHeight;
    [global::ProtoBuf.ProtoMember(4, Name=@"totalHeight", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint totalHeight {
      get { return __pbn__totalHeight ?? default(uint); }
      set { __pbn__totalHeight = value; }
    }
    public bool ShouldSerializetotalHeight() { return __pbn__totalHeight != null; }
    public void ResettotalHeight() { __pbn__totalHeight = null; }
    /// <summary>
    /// An unset cell length reads as 0, and nothing in this class divides by it or checks it before
    /// use.
    /// </summary>
    private uint? __pbn__cellLength;
    [global::ProtoBuf.ProtoMember(5, Name=@"cellLength", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint cellLength {
      get { return __pbn__cellLength ?? default(uint); }
      set { __pbn__cellLength = value; }
    }
    public bool ShouldSerializecellLength() { return __pbn__cellLength != null; }
    public void ResetcellLength() { __pbn__cellLength = null; }
    /// <summary>
    /// The start point is two separate optional fields, so one axis can be present while the other
    /// is absent.
    /// </summary>
    private uint? __pbn__startX;
    [global::ProtoBuf.ProtoMember(6, Name=@"startX", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint startX {
      get { return __pbn__startX ?? default(uint); }
      set { __pbn__startX = value; }
    }
    public bool ShouldSerializestartX() { return __pbn__startX != null; }
    public void ResetstartX() { __pbn__startX = null; }
    private uint? __pbn__startY;
    [global::ProtoBuf.ProtoMember(7, Name=@"startY", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint startY {
      get { return __pbn__startY ?? default(uint); }
      set { __pbn__startY = value; }
    }
    public bool ShouldSerializestartY() { return __pbn__startY != null; }
    public void ResetstartY() { __pbn__startY = null; }
    /// <summary>
    /// The destination area is given by four independent corner fields at tags 8 to 11; no rule
    /// here keeps bottom-left below or left of top-right.
    /// </summary>
    private uint? __pbn__destBottomLeftX;
    [global::ProtoBuf.ProtoMember(8, Name=@"destBottomLeftX", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint destBottomLeftX {
      get { return __pbn__destBottomLeftX ?? default(uint); }
      set { __pbn__destBottomLeftX = value; }
    }
    public bool ShouldSerializedestBottomLeftX() { return __pbn__destBottomLeftX != null; }
    public void ResetdestBottomLeftX() { __pbn__destBottomLeftX = null; }
    private uint? __pbn__destBottomLeftY;
    [global::ProtoBuf.ProtoMember(9, Name=@"destBottomLeftY", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint destBottomLeftY {
      get { return __pbn__destBottomLeftY ?? default(uint); }
      set { __pbn__destBottomLeftY = value; }
    }
    public bool ShouldSerializedestBottomLeftY() { return __pbn__destBottomLeftY != null; }
    public void ResetdestBottomLeftY() { __pbn__destBottomLeftY = null; }
    private uint? __pbn__destTopRightX;
    [global::ProtoBuf.ProtoMember(10, Name=@"destTopRightX", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint destTopRightX {
      get { return __pbn__destTopRightX ?? default(uint); }
      set { __pbn__destTopRightX = value; }
    }
    public bool ShouldSerializedestTopRightX() { return __pbn__destTopRightX != null; }
    public void ResetdestTopRightX() { __pbn__destTopRightX = null; }
    private uint? __pbn__destTopRightY;
    [global::ProtoBuf.ProtoMember(11, Name=@"destTopRightY", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint destTopRightY {
      get { return __pbn__destTopRightY ?? default(uint); }
      set { __pbn__destTopRightY = value; }
    }
    public bool ShouldSerializedestTopRightY() { return __pbn__destTopRightY != null; }
    public void ResetdestTopRightY() { __pbn__destTopRightY = null; }
    /// <summary>
    /// Written as a protobuf string, which is UTF-8 on the wire; its content is not parsed by this
    /// class.
    /// </summary>
    private string __pbn__mapData;
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(12, Name=@"mapData", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string mapData {
      get { return __pbn__mapData ?? ""; }
      set { __pbn__mapData = value; }
    }
    public bool ShouldSerializemapData() { return __pbn__mapData != null; }
    public void ResetmapData() { __pbn__mapData = null; }
  }

  /// <summary>
  /// Table wrapper for UnionCompetitionMapConfig rows at tag 1, decoded by appending to the list.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionMapConfigAry : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    public UnionCompetitionMapConfigAry() {
      ary = new global::System.Collections.Generic.List<UnionCompetitionMapConfig>();
    }
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    [global::ProtoBuf.ProtoMember(1, Name=@"ary", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<UnionCompetitionMapConfig> ary { get; private set; }
  }
  
  /// <summary>
  /// Minimal member identity: an unsigned id at tag 1 and a display string at tag 2, both optional.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionTeamMemberBaseInfo : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    /// <summary>
    /// An unset uid reads as 0, so 0 alone does not prove the member has an id.
    /// </summary>
    private uint? __pbn__uid;
    [global::ProtoBuf.ProtoMember(1, Name=@"uid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint uid {
      get { return __pbn__uid ?? default(uint); }
      set { __pbn__uid = value; }
    }
    public bool ShouldSerializeuid() { return __pbn__uid != null; }
    public void Resetuid() { __pbn__uid = null; }
    private string __pbn__name;
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(2, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string name {
      get { return __pbn__name ?? ""; }
      set { __pbn__name = value; }
    }
    public bool ShouldSerializename() { return __pbn__name != null; }
    public void Resetname() { __pbn__name = null; }
  }
  /// <summary>
  /// Member state inside a team: a nested identity message, a side, the last operation and its
  /// time.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionTeamMemberInfo : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    /// <summary>
    /// A message-typed field with no nullable wrapper and no ShouldSerialize method; a null
    /// reference is what makes it absent, the getter returns that null, and callers must check
    /// before reading its members.
    /// </summary>
    private UnionCompetitionTeamMemberBaseInfo __pbn__baseInfo;
    [global::ProtoBuf.ProtoMember(1, Name=@"baseInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public UnionCompetitionTeamMemberBaseInfo baseInfo {
      get { return __pbn__baseInfo; }
      set { __pbn__baseInfo = value; }
    }
    /// <summary>
    /// Enums are written as varints of their underlying value; when unset, the getter yields
    /// ShipSideNone and nothing is written.
    /// </summary>
    private global::pb.EnumUnionCompetitionShipSide? __pbn__side;
    [global::System.ComponentModel.DefaultValue(global::pb.EnumUnionCompetitionShipSide.ShipSideNone)]
    [global::ProtoBuf.ProtoMember(2, Name=@"side", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::pb.EnumUnionCompetitionShipSide side {
      get { return __pbn__side ?? global::pb.EnumUnionCompetitionShipSide.ShipSideNone; }
      set { __pbn__side = value; }
    }
    public bool ShouldSerializeside() { return __pbn__side != null; }
    public void Resetside() { __pbn__side = null; }
    /// <summary>
    /// Unset falls back to MemberOperationNone, but presence is still tracked, so an explicitly
    /// assigned MemberOperationNone is written.
    /// </summary>
    private global::pb.EnumUnionCompetitionMemberOperation? __pbn__lastOperation;
    [global::System.ComponentModel.DefaultValue(global::pb.EnumUnionCompetitionMemberOperation.MemberOperationNone)]
    [global::ProtoBuf.ProtoMember(3, Name=@"lastOperation", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::pb.EnumUnionCompetitionMemberOperation lastOperation {
      get { return __pbn__lastOperation ?? global::pb.EnumUnionCompetitionMemberOperation.MemberOperationNone; }
      set { __pbn__lastOperation = value; }
    }
    public bool ShouldSerializelastOperation() { return __pbn__lastOperation != null; }
    public void ResetlastOperation() { __pbn__lastOperation = null; }
    /// <summary>
    /// Unsigned 64-bit varint; an unset field reads 0, the same as an explicit 0, and
    /// ShouldSerializelastOperationTime tells the two apart.
    /// </summary>
    private ulong? __pbn__lastOperationTime;
    [global::ProtoBuf.ProtoMember(4, Name=@"lastOperationTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public ulong lastOperationTime {
      get { return __pbn__lastOperationTime ?? default(ulong); }
      set { __pbn__lastOperationTime = value; }
    }
    public bool ShouldSerializelastOperationTime() { return __pbn__lastOperationTime != null; }
    public void ResetlastOperationTime() { __pbn__lastOperationTime = null; }
  }
  /// <summary>
  /// Captain record reusing the member identity message, plus the last command and its time instead
  /// of a side and operation.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionTeamCaptainInfo : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    /// <summary>
    /// Null when absent, as with the member's baseInfo, because message references carry their own
    /// presence.
    /// </summary>
    private UnionCompetitionTeamMemberBaseInfo __pbn__baseInfo;
    [global::ProtoBuf.ProtoMember(1, Name=@"baseInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public UnionCompetitionTeamMemberBaseInfo baseInfo {
      get { return __pbn__baseInfo; }
      set { __pbn__baseInfo = value; }
    }
    /// <summary>
    /// Falls back to CaptainCommandNone when unset; assigning that value explicitly still marks the
    /// field present.
    /// </summary>
    private global::pb.EnumUnionCompetitionCaptainCommand? __pbn__lastCommand;
    [global::System.ComponentModel.DefaultValue(global::pb.EnumUnionCompetitionCaptainCommand.CaptainCommandNone)]
    [global::ProtoBuf.ProtoMember(2, Name=@"lastCommand", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::pb.EnumUnionCompetitionCaptainCommand lastCommand {
      get { return __pbn__lastCommand ?? global::pb.EnumUnionCompetitionCaptainCommand.CaptainCommandNone; }
      set { __pbn__lastCommand = value; }
    }
    public bool ShouldSerializelastCommand() { return __pbn__lastCommand != null; }
    public void ResetlastCommand() { __pbn__lastCommand = null; }
    /// <summary>
    /// Paired with lastCommand only by convention; nothing here updates the two together.
    /// </summary>
    private ulong? __pbn__lastCommandTime;
    [global::ProtoBuf.ProtoMember(3, Name=@"lastCommandTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public ulong lastCommandTime {
      get { return __pbn__lastCommandTime ?? default(ulong); }
      set { __pbn__lastCommandTime = value; }
    }
    public bool ShouldSerializelastCommandTime() { return __pbn__lastCommandTime != null; }
    public void ResetlastCommandTime() { __pbn__lastCommandTime = null; }
  }
  
  /// <summary>
  /// Team identity: an unsigned id at tag 1 and a name string at tag 2.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionTeamBaseInfo : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    private uint? __pbn__teamId;
    [global::ProtoBuf.ProtoMember(1, Name=@"teamId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint teamId {
      get { return __pbn__teamId ?? default(uint); }
      set { __pbn__teamId = value; }
    }
    public bool ShouldSerializeteamId() { return __pbn__teamId != null; }
    public void ResetteamId() { __pbn__teamId = null; }
    private string __pbn__teamName;
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(2, Name=@"teamName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string teamName {
      get { return __pbn__teamName ?? ""; }
      set { __pbn__teamName = value; }
    }
    public bool ShouldSerializeteamName() { return __pbn__teamName != null; }
    public void ResetteamName() { __pbn__teamName = null; }
  }
  
  /// <summary>
  /// Aggregate team state: base info, captain, the member list and a position index, with the two
  /// nested messages possibly null.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionTeamInfo : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    public UnionCompetitionTeamInfo() {
      // The member list is created here so it is never null, even when the decoded payload has no
      // tag-3 entries.
      teamMemberList = new global::System.Collections.Generic.List<UnionCompetitionTeamMemberInfo>();
    }
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing); }
    private UnionCompetitionTeamBaseInfo __pbn__baseInfo;
    [global::ProtoBuf.ProtoMember(1, Name=@"baseInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public UnionCompetitionTeamBaseInfo baseInfo {
      get { return __pbn__baseInfo; }
      set { __pbn__baseInfo = value; }
    }
    /// <summary>
    /// A team decoded without tag 2 has a null captain, so code reading captain members must check
    /// for null first.
    /// </summary>
    private UnionCompetitionTeamCaptainInfo __pbn__captain;
    [global::ProtoBuf.ProtoMember(2, Name=@"captain", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public UnionCompetitionTeamCaptainInfo captain {
      get { return __pbn__captain; }
      set { __pbn__captain = value; }
    }
    /// <summary>
    /// Members are written in list order as separate length-delimited tag-3 entries, and nothing
    /// checks them for duplicate uids.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, Name=@"teamMemberList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<UnionCompetitionTeamMemberInfo> teamMemberList { get; private set; }
   
    /// <summary>
    /// Unset reads as 0, the same as an explicit index 0; use ShouldSerializeposIndex to tell them
    /// apart.
    /// </summary>
    private uint? __pbn__posIndex;
    [global::ProtoBuf.ProtoMember(4, Name=@"posIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint posIndex {
      get { return __pbn__posIndex ?? default(uint); }
      set { __pbn__posIndex = value; }
    }
    public bool ShouldSerializeposIndex() { return __pbn__posIndex != null; }
    public void ResetposIndex() { __pbn__posIndex = null; }
  }
}
