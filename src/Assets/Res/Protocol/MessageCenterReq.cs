/*
 * Request message made of an optional RequestHead (tag 1) and one unsigned flag value, auto (tag
 * 2). The nested head is written only when it is non-null.
 */
using ProtoBuf;

namespace pb
{
  [global::ProtoBuf.ProtoContract()]
  public class MessageCenterReq : IExtensible
  {
    private IExtension __pbn__extensionData;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"head", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public RequestHead head { get; set; }

    /// <summary>
    /// The auto flag has its own presence tracking: if it is never assigned, it is left out of the
    /// message even though the getter reads 0. After auto = 0, a zero is written explicitly.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"auto", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint auto
    {
      get { return __pbn__auto ?? default(uint); }
      set { __pbn__auto = value; }
    }
    public bool ShouldSerializeauto() { return __pbn__auto != null; }
    public void Resetauto() { __pbn__auto = null; }
    private uint? __pbn__auto;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }
}
