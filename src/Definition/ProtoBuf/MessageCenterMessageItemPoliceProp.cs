/*
 * Holds one optional signed 64-bit money value under protobuf tag 1. It reads 0 when unset and is
 * written only once assigned; a negative amount is encoded as a ten-byte varint under
 * TwosComplement.
 */
using ProtoBuf;

namespace pb
{
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemPoliceProp : IExtensible
    {
        private IExtension __pbn__extensionData;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"money", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public long money
        {
            get { return __pbn__money ?? default(long); }
            set { __pbn__money = value; }
        }
        public bool ShouldSerializemoney()
        {
            return __pbn__money != null;
        }
        public void Resetmoney()
        {
            __pbn__money = null;
        }
        private long? __pbn__money;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
