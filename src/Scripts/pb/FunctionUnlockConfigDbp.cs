/*
 * Protobuf-net contracts for a list wrapper and its element type. FunctionUnlockConfigAry holds a
 * repeated FunctionUnlockConfig at field 1, and each element has a string at field 1 and uints at
 * fields 2 and 3. Every optional member uses a nullable backing store with a ShouldSerialize/Reset
 * pair. A field therefore counts as present only after it is assigned or read from the wire, and
 * Reset returns it to absent.
 */
using System.ComponentModel;
using System.Collections.Generic;
using ProtoBuf;

#pragma warning disable CS0612, CS0618, CS1591, CS1573, CS0109
namespace pb
{
    [ProtoContract()]
    public partial class FunctionUnlockConfigAry : IExtensible
    {
        private IExtension __pbn__extensionData;

        public FunctionUnlockConfigAry()
        {
            // The list is created here and its setter is private, so deserialization appends into
            // this instance. A payload with no field-1 entries therefore yields an empty list,
            // never null.
            ary = new List<FunctionUnlockConfig>();
        }

        [ProtoMember(1, DataFormat = DataFormat.Default)]
        public List<FunctionUnlockConfig> ary { get; private set; }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }


    [ProtoContract()]
    public partial class FunctionUnlockConfig : IExtensible
    {
        private IExtension __pbn__extensionData;

        [ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string id
        {
            get => __pbn__id ?? "";
            set => __pbn__id = value;
        }

        public bool ShouldSerializeid() => __pbn__id != null;

        public void Resetid() => __pbn__id = null;

        private string __pbn__id;

        [ProtoMember(2, IsRequired = false, Name = @"star", DataFormat = DataFormat.TwosComplement)]
        public uint star
        {
            // uint with TwosComplement is a plain unsigned varint: 100 fits in one byte, while 300
            // needs two.
            get => __pbn__star.GetValueOrDefault();
            set => __pbn__star = value;
        }

        public bool ShouldSerializestar() => __pbn__star != null;

        public void Resetstar() => __pbn__star = null;

        private uint? __pbn__star;

        [ProtoMember(3, IsRequired = false, Name = @"index", DataFormat = DataFormat.TwosComplement)]
        public uint index
        {
            get => __pbn__index.GetValueOrDefault();
            set => __pbn__index = value;
        }

        public bool ShouldSerializeindex() => __pbn__index != null;

        public void Resetindex() => __pbn__index = null;

        private uint? __pbn__index;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
