/*
 * Describes one entry of the subMessageList repeated in MessageCenterMessageItem, as a protobuf
 * contract of eight optional fields: unsigned varints, one signed 64-bit amount and two strings.
 * Each property is backed by a nullable field, so protobuf-net's ShouldSerialize check writes only
 * values that were assigned. Each ResetX returns a field to unset without touching the others.
 * Unset numbers read as 0 and unset strings as "", so the ShouldSerialize methods are the only way
 * to tell absence from an explicit default. Unrecognised tags are kept in the extension holder and
 * written back out.
 */
using ProtoBuf;

namespace pb
{
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemSubMessage : IExtensible
    {
        private IExtension __pbn__extensionData;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"subType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint subType
        {
            // Tag 1 is an unsigned varint. It reads 0 when unset, and an explicit 0 is still
            // written.
            get { return __pbn__subType ?? default(uint); }
            set { __pbn__subType = value; }
        }
        public bool ShouldSerializesubType()
        {
            return __pbn__subType != null;
        }
        public void ResetsubType()
        {
            __pbn__subType = null;
        }
        private uint? __pbn__subType;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"tj", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint tj
        {
            // Tag 2 follows the same unsigned pattern: it reads 0 when absent and is written only
            // after assignment.
            get { return __pbn__tj ?? default(uint); }
            set { __pbn__tj = value; }
        }
        public bool ShouldSerializetj()
        {
            return __pbn__tj != null;
        }
        public void Resettj()
        {
            __pbn__tj = null;
        }
        private uint? __pbn__tj;

        [global::System.ComponentModel.DefaultValue("")]
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"tName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string tName
        {
            // Never returns null: unset or null reads as "". Assigning null clears presence, while
            // assigning "" writes an empty string under tag 3.
            get { return __pbn__tName ?? ""; }
            set { __pbn__tName = value; }
        }
        public bool ShouldSerializetName()
        {
            return __pbn__tName != null;
        }
        public void ResettName()
        {
            __pbn__tName = null;
        }
        private string __pbn__tName;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"petId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint petId
        {
            get { return __pbn__petId ?? default(uint); }
            set { __pbn__petId = value; }
        }
        public bool ShouldSerializepetId()
        {
            return __pbn__petId != null;
        }
        public void ResetpetId()
        {
            __pbn__petId = null;
        }
        private uint? __pbn__petId;

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"petAddMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public long petAddMoney
        {
            // Tag 5 is a signed 64-bit varint under TwosComplement. A negative amount such as -5
            // is written as ten bytes, and an unset value reads 0 and is skipped.
            get { return __pbn__petAddMoney ?? default(long); }
            set { __pbn__petAddMoney = value; }
        }
        public bool ShouldSerializepetAddMoney()
        {
            return __pbn__petAddMoney != null;
        }
        public void ResetpetAddMoney()
        {
            __pbn__petAddMoney = null;
        }
        private long? __pbn__petAddMoney;

        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"shield", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint shield
        {
            // Tags 6 and 7 are unsigned varints that read 0 when unset.
            get { return __pbn__shield ?? default(uint); }
            set { __pbn__shield = value; }
        }
        public bool ShouldSerializeshield()
        {
            return __pbn__shield != null;
        }
        public void Resetshield()
        {
            __pbn__shield = null;
        }
        private uint? __pbn__shield;

        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"dfType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint dfType
        {
            get { return __pbn__dfType ?? default(uint); }
            set { __pbn__dfType = value; }
        }
        public bool ShouldSerializedfType()
        {
            return __pbn__dfType != null;
        }
        public void ResetdfType()
        {
            __pbn__dfType = null;
        }
        private uint? __pbn__dfType;

        [global::System.ComponentModel.DefaultValue("")]
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string name
        {
            // Tag 8 follows the same string rule as tName: null or unset reads as "" and is not
            // written.
            get { return __pbn__name ?? ""; }
            set { __pbn__name = value; }
        }
        public bool ShouldSerializename()
        {
            return __pbn__name != null;
        }
        public void Resetname()
        {
            __pbn__name = null;
        }
        private string __pbn__name;

        /// <summary>
        /// Fetches or lazily creates the holder that keeps unknown tags, so they survive a round
        /// trip.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
