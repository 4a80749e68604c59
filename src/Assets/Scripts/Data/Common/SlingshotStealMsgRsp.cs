/*
 * Response message that carries a signed result code and a repeated list of SlingshotMsg entries.
 * SlingshotMsg has one 64-bit unsigned field (fuid) and six 32-bit unsigned fields, all optional
 * varints whose nullable backing fields record whether they were set. Unset fields read as 0 and
 * are not written. The response's list is created in its constructor and filled in place during
 * deserialization.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace pb
{
  [global::ProtoBuf.ProtoContract()]
  public class SlingshotStealMsgRsp : IExtensible
  {
    private IExtension __pbn__extensionData;

    public SlingshotStealMsgRsp()
    {
      // Created up front, so a response with no tag 2 entries yields an empty list, not null.
      this.list = new List<SlingshotMsg>();
    }

    /// <summary>
    /// Signed result code encoded without ZigZag, so a negative value costs ten bytes on the wire;
    /// it is written only once it has been assigned.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"ret", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int ret
    {
      get { return __pbn__ret ?? default(int); }
      set { __pbn__ret = value; }
    }
    public bool ShouldSerializeret() { return __pbn__ret != null; }
    public void Resetret() { __pbn__ret = null; }
    private int? __pbn__ret;

    /// <summary>
    /// Each SlingshotMsg is written as a separate length-prefixed tag 2 entry.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name = @"list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<SlingshotMsg> list { get; private set; }

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }

  /// <summary>
  /// Each field below follows one pattern: a nullable backing field, a getter that returns 0 when
  /// the field is null, ShouldSerialize that reports whether it is non-null, and Reset that sets it
  /// back to null.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class SlingshotMsg : IExtensible
  {
    private IExtension __pbn__extensionData;
    /// <summary>
    /// A 64-bit unsigned varint, so a large value can take up to ten bytes; the getter returns 0UL
    /// when no value is present.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"fuid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public ulong fuid
    {
      get { return __pbn__fuid ?? default(ulong); }
      set { __pbn__fuid = value; }
    }
    public bool ShouldSerializefuid() { return __pbn__fuid != null; }
    public void Resetfuid() { __pbn__fuid = null; }
    private ulong? __pbn__fuid;
    /// <summary>
    /// After Resetid, the getter still returns 0, but tag 2 is no longer written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint id
    {
      get { return __pbn__id ?? default(uint); }
      set { __pbn__id = value; }
    }
    public bool ShouldSerializeid() { return __pbn__id != null; }
    public void Resetid() { __pbn__id = null; }
    private uint? __pbn__id;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint time
    {
      get { return __pbn__time ?? default(uint); }
      set { __pbn__time = value; }
    }
    public bool ShouldSerializetime() { return __pbn__time != null; }
    public void Resettime() { __pbn__time = null; }
    private uint? __pbn__time;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint type
    {
      get { return __pbn__type ?? default(uint); }
      set { __pbn__type = value; }
    }
    public bool ShouldSerializetype() { return __pbn__type != null; }
    public void Resettype() { __pbn__type = null; }
    private uint? __pbn__type;
    /// <summary>
    /// expId is presence-tracked like every other field here, so an explicit 0 is sent while an
    /// unset value is not.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"expId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint expId
    {
      get { return __pbn__expId ?? default(uint); }
      set { __pbn__expId = value; }
    }
    public bool ShouldSerializeexpId() { return __pbn__expId != null; }
    public void ResetexpId() { __pbn__expId = null; }
    private uint? __pbn__expId;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"changeType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint changeType
    {
      get { return __pbn__changeType ?? default(uint); }
      set { __pbn__changeType = value; }
    }
    public bool ShouldSerializechangeType() { return __pbn__changeType != null; }
    public void ResetchangeType() { __pbn__changeType = null; }
    private uint? __pbn__changeType;
    /// <summary>
    /// msgId, at tag 7, is the highest tag in this message; an unknown higher tag read from the
    /// wire goes into the extension data instead.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"msgId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint msgId
    {
      get { return __pbn__msgId ?? default(uint); }
      set { __pbn__msgId = value; }
    }
    public bool ShouldSerializemsgId() { return __pbn__msgId != null; }
    public void ResetmsgId() { __pbn__msgId = null; }
    private uint? __pbn__msgId;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }
}
