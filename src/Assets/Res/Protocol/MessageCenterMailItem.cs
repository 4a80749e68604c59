/*
 * Holds one mail entry as a protobuf-net message with eight unsigned numeric fields (tags 1 to 8),
 * three strings (tags 9 to 11) and a nested reward message (tag 12). Each scalar has a nullable
 * backing field, so the object can tell "never set" apart from "set to zero or empty". The public
 * property hides this by returning 0 or an empty string, while the ShouldSerialize and Reset pairs
 * expose and clear it. When writing, protobuf-net checks each ShouldSerialize method, so only
 * fields that were assigned or read from the wire are written back out.
 */
using System.ComponentModel;
using ProtoBuf;

namespace pb
{
  [global::ProtoBuf.ProtoContract()]
  public class MessageCenterMailItem : IExtensible
  {
    /// <summary>
    /// Stores wire fields that this contract has no member for, so they are kept across a
    /// read-then-write round trip; it is created lazily through GetExtensionObject.
    /// </summary>
    private IExtension __pbn__extensionData;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint type
    {
      // A field that is absent and a field explicitly set to zero both read as 0 here; only
      // ShouldSerializetype tells them apart.
      get { return __pbn__type ?? default(uint); }
      set { __pbn__type = value; }
    }
    /// <summary>
    /// protobuf-net finds this method by naming convention before writing tag 1. After type = 0 it
    /// returns true and a 0 is written; after Resettype it returns false and the tag is left out.
    /// </summary>
    public bool ShouldSerializetype() { return __pbn__type != null; }
    /// <summary>
    /// Returns the field to the absent state; the getter still yields 0, but the field will no
    /// longer be serialized.
    /// </summary>
    public void Resettype() { __pbn__type = null; }
    private uint? __pbn__type;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint time
    {
      get { return __pbn__time ?? default(uint); }
      set { __pbn__time = value; }
    }
    public bool ShouldSerializetime() { return __pbn__time != null; }
    public void Resettime() { __pbn__time = null; }
    private uint? __pbn__time;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint id
    {
      get { return __pbn__id ?? default(uint); }
      set { __pbn__id = value; }
    }
    public bool ShouldSerializeid() { return __pbn__id != null; }
    public void Resetid() { __pbn__id = null; }
    private uint? __pbn__id;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint status
    {
      get { return __pbn__status ?? default(uint); }
      set { __pbn__status = value; }
    }
    public bool ShouldSerializestatus() { return __pbn__status != null; }
    public void Resetstatus() { __pbn__status = null; }
    private uint? __pbn__status;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"isReward", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint isReward
    {
      get { return __pbn__isReward ?? default(uint); }
      set { __pbn__isReward = value; }
    }
    public bool ShouldSerializeisReward() { return __pbn__isReward != null; }
    public void ResetisReward() { __pbn__isReward = null; }
    private uint? __pbn__isReward;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"expire", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint expire
    {
      get { return __pbn__expire ?? default(uint); }
      set { __pbn__expire = value; }
    }
    public bool ShouldSerializeexpire() { return __pbn__expire != null; }
    public void Resetexpire() { __pbn__expire = null; }
    private uint? __pbn__expire;
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"beginDate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint beginDate
    {
      get { return __pbn__beginDate ?? default(uint); }
      set { __pbn__beginDate = value; }
    }
    public bool ShouldSerializebeginDate() { return __pbn__beginDate != null; }
    public void ResetbeginDate() { __pbn__beginDate = null; }
    private uint? __pbn__beginDate;
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"endDate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint endDate
    {
      get { return __pbn__endDate ?? default(uint); }
      set { __pbn__endDate = value; }
    }
    public bool ShouldSerializeendDate() { return __pbn__endDate != null; }
    public void ResetendDate() { __pbn__endDate = null; }
    private uint? __pbn__endDate;
    /// <summary>
    /// Strings use the same presence scheme: assigning null works like ResetmainTitle, while
    /// assigning "" marks the field present and makes ShouldSerializemainTitle return true.
    /// </summary>
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"mainTitle", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue("")]
    public string mainTitle
    {
      get { return __pbn__mainTitle ?? ""; }
      set { __pbn__mainTitle = value; }
    }
    public bool ShouldSerializemainTitle() { return __pbn__mainTitle != null; }
    public void ResetmainTitle() { __pbn__mainTitle = null; }
    private string __pbn__mainTitle;
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"subTitle", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue("")]
    public string subTitle
    {
      get { return __pbn__subTitle ?? ""; }
      set { __pbn__subTitle = value; }
    }
    public bool ShouldSerializesubTitle() { return __pbn__subTitle != null; }
    public void ResetsubTitle() { __pbn__subTitle = null; }
    private string __pbn__subTitle;
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"content", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue("")]
    public string content
    {
      get { return __pbn__content ?? ""; }
      set { __pbn__content = value; }
    }
    public bool ShouldSerializecontent() { return __pbn__content != null; }
    public void Resetcontent() { __pbn__content = null; }
    private string __pbn__content;
    /// <summary>
    /// This field has no presence flag. A null reference is skipped on write, and after a read it
    /// stays null unless tag 12 was in the data, so callers must check for null before reading
    /// reward.reward.
    /// </summary>
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"reward", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public MessageCenterMailItemReward reward { get; set; }

    /// <summary>
    /// Explicit IExtensible implementation. With createIfMissing false it returns null if nothing
    /// has been stored yet, without allocating a store.
    /// </summary>
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }
}
