/*
 * Holds a single optional unsigned varint, index, under protobuf tag 1, and keeps unknown tags in
 * the extension holder.
 */
using ProtoBuf;

namespace pb
{
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemInviteActionReward : IExtensible
    {
        private IExtension __pbn__extensionData;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint index
        {
            // An unset index reads as 0 but is not written. An explicit 0 is written, and
            // Resetindex returns the field to unset.
            get { return __pbn__index ?? default(uint); }
            set { __pbn__index = value; }
        }
        public bool ShouldSerializeindex()
        {
            return __pbn__index != null;
        }
        public void Resetindex()
        {
            __pbn__index = null;
        }
        private uint? __pbn__index;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
