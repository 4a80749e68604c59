/*
 * List wrapper whose single repeated field (tag 1) holds PlatformLanguageConfig entries. The
 * constructor creates the list, so reads always append into a non-null list.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace pb
{
  [global::ProtoBuf.ProtoContract()]
  public class PlatformLanguageConfigAry : IExtensible
  {
    private IExtension __pbn__extensionData;

    public PlatformLanguageConfigAry()
    {
      this.ary = new List<PlatformLanguageConfig>();
    }

    [global::ProtoBuf.ProtoMember(1, Name = @"ary", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<PlatformLanguageConfig> ary { get; private set; }

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }
}
