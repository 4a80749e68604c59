/*
 * Response message that pairs a signed result code with two repeated lists (message items and mail
 * items) and the server's unsigned time value. ret and serverTime are sent only when set. Both
 * lists always exist, start empty and are filled in place during deserialization.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace pb
{
  [global::ProtoBuf.ProtoContract()]
  public class MessageCenterRsp : IExtensible
  {
    private IExtension __pbn__extensionData;

    public MessageCenterRsp()
    {
      // Both lists are created here because their setters are private; a response with no items of
      // either kind yields empty lists, not nulls.
      this.messageList = new List<MessageCenterMessageItem>();
      this.mailList = new List<MessageCenterMailItem>();
    }

    /// <summary>
    /// ret is a signed int encoded as a plain varint (TwosComplement, not ZigZag), so a negative
    /// code such as -1 takes ten bytes on the wire.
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

    [global::ProtoBuf.ProtoMember(2, Name = @"messageList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<MessageCenterMessageItem> messageList { get; private set; }

    [global::ProtoBuf.ProtoMember(3, Name = @"mailList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<MessageCenterMailItem> mailList { get; private set; }
  
    /// <summary>
    /// If the server omits serverTime, the getter returns 0. Use ShouldSerializeserverTime to tell
    /// whether a value actually arrived.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"serverTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint serverTime
    {
      get { return __pbn__serverTime ?? default(uint); }
      set { __pbn__serverTime = value; }
    }
    public bool ShouldSerializeserverTime() { return __pbn__serverTime != null; }
    public void ResetserverTime() { __pbn__serverTime = null; }
    private uint? __pbn__serverTime;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }
}
