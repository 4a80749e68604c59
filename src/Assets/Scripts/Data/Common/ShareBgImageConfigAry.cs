/*
 * List wrapper whose repeated field (tag 1) holds ShareBgImageConfig entries. The constructor
 * creates the list, so it is never null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace pb
{
  [global::ProtoBuf.ProtoContract()]
  public class ShareBgImageConfigAry : IExtensible
  {
    private IExtension __pbn__extensionData;

    public ShareBgImageConfigAry()
    {
      this.ary = new List<ShareBgImageConfig>();
    }

    [global::ProtoBuf.ProtoMember(1, Name = @"ary", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<ShareBgImageConfig> ary { get; private set; }

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }
}
