/*
 * List wrapper whose repeated field (tag 1) holds MoneyWheelShowConfig entries. The list is built
 * in the constructor and cannot be replaced from outside.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace pb
{
  [global::ProtoBuf.ProtoContract()]
  public class MoneyWheelShowConfigAry : IExtensible
  {
    private IExtension __pbn__extensionData;

    public MoneyWheelShowConfigAry()
    {
      this.ary = new List<MoneyWheelShowConfig>();
    }

    [global::ProtoBuf.ProtoMember(1, Name = @"ary", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<MoneyWheelShowConfig> ary { get; private set; }

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }
}
