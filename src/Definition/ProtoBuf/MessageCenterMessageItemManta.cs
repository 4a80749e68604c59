/*
 * Holds one optional unsigned varint, decShield, under protobuf tag 1, and keeps any unknown tags
 * in the extension holder.
 */
using ProtoBuf;

namespace pb
{
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemManta : IExtensible
    {
        private IExtension __pbn__extensionData;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"decShield", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint decShield
        {
            // Reads 0 when unset. ShouldSerializedecShield separates an explicit 0, which is
            // written, from a field that was never set or was reset.
            get { return __pbn__decShield ?? default(uint); }
            set { __pbn__decShield = value; }
        }
        public bool ShouldSerializedecShield()
        {
            return __pbn__decShield != null;
        }
        public void ResetdecShield()
        {
            __pbn__decShield = null;
        }
        private uint? __pbn__decShield;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
