/*
 * Protobuf-net contracts for ShellConfigAry and ShellConfig. ShellConfigAry's only field is a
 * repeated ShellConfig, and ShellConfig holds uints at fields 1, 3 and 4 and a float at field 2.
 * Each optional member stores a nullable value: the public getter maps absence to 0,
 * ShouldSerialize reports presence to the serializer, and Reset clears it.
 */
using System.Collections.Generic;
using ProtoBuf;

#pragma warning disable CS0612, CS0618, CS1591, CS1573, CS0109
namespace pb
{
    [ProtoContract()]
    public partial class ShellConfigAry : IExtensible
    {
        private IExtension __pbn__extensionData;

        public ShellConfigAry()
        {
            // Constructed here and replaceable only inside the class, so deserialization adds
            // elements to this list instead of assigning a new one.
            ary = new List<ShellConfig>();
        }

        [ProtoMember(1, DataFormat = DataFormat.Default)]
        public List<ShellConfig> ary { get; private set; }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }


    [ProtoContract()]
    public partial class ShellConfig : IExtensible
    {
        private IExtension __pbn__extensionData;

        [ProtoMember(1, IsRequired = false, Name = @"grade", DataFormat = DataFormat.TwosComplement)]
        public uint grade
        {
            get => __pbn__grade.GetValueOrDefault();
            set => __pbn__grade = value;
        }

        public bool ShouldSerializegrade() => __pbn__grade != null;

        public void Resetgrade() => __pbn__grade = null;

        private uint? __pbn__grade;

        /// <summary>
        /// FixedSize writes the float as 4 little-endian bytes after its tag whatever its value, so
        /// 0.5 and 1e6 cost the same.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"rate", DataFormat = DataFormat.FixedSize)]
        public float rate
        {
            // A rate that was never set reads as 0f. Without ShouldSerializerate it cannot be told
            // apart from an explicit 0.
            get => __pbn__rate.GetValueOrDefault();
            set => __pbn__rate = value;
        }

        public bool ShouldSerializerate() => __pbn__rate != null;

        public void Resetrate() => __pbn__rate = null;

        private float? __pbn__rate;

        [ProtoMember(3, IsRequired = false, Name = @"maxProduct", DataFormat = DataFormat.TwosComplement)]
        public uint maxProduct
        {
            get => __pbn__maxProduct.GetValueOrDefault();
            set => __pbn__maxProduct = value;
        }

        public bool ShouldSerializemaxProduct() => __pbn__maxProduct != null;

        public void ResetmaxProduct() => __pbn__maxProduct = null;

        private uint? __pbn__maxProduct;

        [ProtoMember(4, IsRequired = false, Name = @"product", DataFormat = DataFormat.TwosComplement)]
        public uint product
        {
            get => __pbn__product.GetValueOrDefault();
            set => __pbn__product = value;
        }

        public bool ShouldSerializeproduct() => __pbn__product != null;

        public void Resetproduct() => __pbn__product = null;

        private uint? __pbn__product;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
