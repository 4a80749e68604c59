/*
 * Protobuf-net message with an int at field 1, an optional nested FriendHelpItem at field 4 and an
 * int at field 5. Each int keeps a nullable backing field, so "never set" and "set to 0" stay
 * distinct. The serializer calls the matching ShouldSerialize method to decide which fields to
 * write.
 */
using System.Collections.Generic;
using ProtoBuf;

#pragma warning disable CS0612, CS0618, CS1591, CS1573, CS0109
namespace pb
{
    [ProtoContract()]
    public partial class FriendHelpInfoRsp : IExtensible
    {
        private IExtension __pbn__extensionData;

        [ProtoMember(1, IsRequired = false, Name = @"ret", DataFormat = DataFormat.TwosComplement)]
        public int ret
        {
            // An unset ret reads as 0. With TwosComplement a negative value such as -1 is
            // sign-extended and goes out as a 10-byte varint.
            get => __pbn__ret.GetValueOrDefault();
            set => __pbn__ret = value;
        }

        public bool ShouldSerializeret() => __pbn__ret != null;

        public void Resetret() => __pbn__ret = null;

        private int? __pbn__ret;

        [ProtoMember(4, IsRequired = false, Name = @"next", DataFormat = DataFormat.Default)]
        public FriendHelpItem next { get; set; }

        [ProtoMember(5, IsRequired = false, Name = @"isFull", DataFormat = DataFormat.TwosComplement)]
        public int isFull
        {
            get => __pbn__isFull.GetValueOrDefault();
            set => __pbn__isFull = value;
        }

        public bool ShouldSerializeisFull() => __pbn__isFull != null;

        public void ResetisFull() => __pbn__isFull = null;

        private int? __pbn__isFull;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
