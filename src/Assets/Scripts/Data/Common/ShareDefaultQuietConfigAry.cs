/*
 * List wrapper whose repeated field (tag 1) holds ShareDefaultQuietConfig entries. The list is
 * created in the constructor and has a private setter.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace pb
{
  [global::ProtoBuf.ProtoContract()]
  public class ShareDefaultQuietConfigAry : IExtensible
  {
    private IExtension __pbn__extensionData;

    public ShareDefaultQuietConfigAry()
    {
      this.ary = new List<ShareDefaultQuietConfig>();
    }

    [global::ProtoBuf.ProtoMember(1, Name = @"ary", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<ShareDefaultQuietConfig> ary { get; private set; }

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }
}
