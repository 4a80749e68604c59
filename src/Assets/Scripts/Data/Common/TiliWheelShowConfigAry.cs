/*
 * Defines a list wrapper and the TiliWheelShowConfig entry it holds. Each entry has a repeated
 * unsigned list, rand (tag 1), and an optional planetId (tag 2). Both lists are created in their
 * constructors and have private setters, so reads append into lists that are never null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace pb
{
  [global::ProtoBuf.ProtoContract()]
  public class TiliWheelShowConfigAry : IExtensible
  {
    private IExtension __pbn__extensionData;

    public TiliWheelShowConfigAry()
    {
      this.ary = new List<TiliWheelShowConfig>();
    }

    [global::ProtoBuf.ProtoMember(1, Name = @"ary", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<TiliWheelShowConfig> ary { get; private set; }

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }

  [global::ProtoBuf.ProtoContract()]
  public class TiliWheelShowConfig : IExtensible
  {
    private IExtension __pbn__extensionData;

    /// <summary>
    /// rand must exist before deserialization because its setter is private; with no tag 1 data it
    /// stays empty.
    /// </summary>
    public TiliWheelShowConfig()
    {
      this.rand = new List<uint>();
    }

    /// <summary>
    /// IsPacked is not set, so each element is written as its own tag 1 varint. For example, rand
    /// containing 3 and 5 produces two separate tag 1 entries.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name = @"rand", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public List<uint> rand { get; private set; }
    /// <summary>
    /// planetId is presence-tracked: an unset value reads as 0 and is left out of the message,
    /// while an explicit 0 is written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"planetId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint planetId
    {
      get { return __pbn__planetId ?? default(uint); }
      set { __pbn__planetId = value; }
    }
    public bool ShouldSerializeplanetId() { return __pbn__planetId != null; }
    public void ResetplanetId() { __pbn__planetId = null; }
    private uint? __pbn__planetId;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }
}
