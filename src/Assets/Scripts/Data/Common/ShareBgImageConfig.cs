/*
 * Message made of one optional string, shareKey (tag 1), and a repeated string list, imgList (tag
 * 2). shareKey reads as "" when unset and is written only after it has been assigned.
 */
using System.ComponentModel;
using System.Collections.Generic;
using ProtoBuf;

namespace pb
{
  [global::ProtoBuf.ProtoContract()]
  public class ShareBgImageConfig : IExtensible
  {
    private IExtension __pbn__extensionData;

    public ShareBgImageConfig()
    {
      // The list exists from construction, so an instance read with no tag 2 entries has an empty
      // imgList rather than a null one.
      this.imgList = new List<string>();
    }

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"shareKey", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue("")]
    public string shareKey
    {
      get { return __pbn__shareKey ?? ""; }
      set { __pbn__shareKey = value; }
    }
    public bool ShouldSerializeshareKey() { return __pbn__shareKey != null; }
    public void ResetshareKey() { __pbn__shareKey = null; }
    private string __pbn__shareKey;
    /// <summary>
    /// Each element is written as its own tag 2 entry, in list order.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name = @"imgList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<string> imgList { get; private set; }

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }
}
