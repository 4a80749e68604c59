/*
 * Protobuf-net message with an int at field 1, a nested CommonRewardData at 2, a string at 3, a
 * nested FriendHelpItem at 4 and an int at 5. The ints and the string track presence through
 * nullable backing fields. The two message properties are plain references that stay null when the
 * payload does not contain them.
 */
using System.ComponentModel;
using System.Collections.Generic;
using ProtoBuf;

#pragma warning disable CS0612, CS0618, CS1591, CS1573, CS0109
namespace pb
{
    [ProtoContract()]
    public partial class FriendHelpRewardRsp : IExtensible
    {
        private IExtension __pbn__extensionData;

        [ProtoMember(1, IsRequired = false, Name = @"ret", DataFormat = DataFormat.TwosComplement)]
        public int ret
        {
            get => __pbn__ret.GetValueOrDefault();
            set => __pbn__ret = value;
        }

        public bool ShouldSerializeret() => __pbn__ret != null;

        public void Resetret() => __pbn__ret = null;

        private int? __pbn__ret;

        [ProtoMember(2, IsRequired = false, Name = @"data", DataFormat = DataFormat.Default)]
        public CommonRewardData data { get; set; }

        [ProtoMember(3, IsRequired = false, Name = @"name", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string name
        {
            // An unset name reads as "" but ShouldSerializename stays false, so reading the
            // property never marks it present. Assigning "" does mark it present, and the empty
            // string is then written as a tag plus a zero length.
            get => __pbn__name ?? "";
            set => __pbn__name = value;
        }

        public bool ShouldSerializename() => __pbn__name != null;

        public void Resetname() => __pbn__name = null;

        private string __pbn__name;

        [ProtoMember(4, IsRequired = false, Name = @"next", DataFormat = DataFormat.Default)]
        public FriendHelpItem next { get; set; }

        [ProtoMember(5, IsRequired = false, Name = @"type", DataFormat = DataFormat.TwosComplement)]
        public int type
        {
            get => __pbn__type.GetValueOrDefault();
            set => __pbn__type = value;
        }

        public bool ShouldSerializetype() => __pbn__type != null;

        public void Resettype() => __pbn__type = null;

        private int? __pbn__type;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
