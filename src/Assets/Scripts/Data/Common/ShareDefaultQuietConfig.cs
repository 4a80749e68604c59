/*
 * Message made of a string key and a signed status value, each with a nullable backing field. An
 * unset field reads as "" or 0 and is not serialized; the Reset methods return a field to that
 * unset state.
 */
using System.ComponentModel;
using ProtoBuf;

namespace pb
{
  [global::ProtoBuf.ProtoContract()]
  public class ShareDefaultQuietConfig : IExtensible
  {
    private IExtension __pbn__extensionData;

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
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int status
    {
      // status is encoded as a plain varint without ZigZag: 1 takes one byte, but -1 takes ten,
      // because negative int values are sign-extended to 64 bits.
      get { return __pbn__status ?? default(int); }
      set { __pbn__status = value; }
    }
    public bool ShouldSerializestatus() { return __pbn__status != null; }
    public void Resetstatus() { __pbn__status = null; }
    private int? __pbn__status;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }
}
