/*
 * Holds an optional signed 64-bit money value and an optional unsigned cType as protobuf tags 1
 * and 2. Each uses a nullable backing field, so an unset field reads 0 and is left out, while an
 * explicit 0 is written. Unknown tags go to the extension holder.
 */
using ProtoBuf;

namespace pb
{
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemVIPClaim : IExtensible
    {
        private IExtension __pbn__extensionData;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"money", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public long money
        {
            // A negative money value is written as a ten-byte varint under TwosComplement.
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

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"cType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint cType
        {
            // cType reads 0 when unset. Call ShouldSerializecType to tell that case apart from an
            // explicitly stored 0.
            get { return __pbn__cType ?? default(uint); }
            set { __pbn__cType = value; }
        }
        public bool ShouldSerializecType()
        {
            return __pbn__cType != null;
        }
        public void ResetcType()
        {
            __pbn__cType = null;
        }
        private uint? __pbn__cType;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
