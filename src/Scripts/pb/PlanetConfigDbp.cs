/*
 * Protobuf-net contracts for planet configuration records. PlanetConfig nests a PlanetTiliItem, a
 * PlanetShieldItem and a repeated PlanetPriceItem, which itself holds a repeated uint, alongside
 * uint and float scalars; PlanetConfigAry wraps a list of PlanetConfig. PlanetMaxConfig,
 * CoefficientConfig and PlanetCurseConfig each have their own Ary wrapper with a single repeated
 * field 1, and PlanetCurseConfig in turn holds a repeated curseRateAndLevel. Optional scalars and
 * strings keep nullable backing fields with ShouldSerialize and Reset methods. Each class also
 * keeps undeclared fields in extension data, so they survive a read followed by a rewrite.
 */
using System.ComponentModel;
using System.Collections.Generic;
using ProtoBuf;

#pragma warning disable CS0612, CS0618, CS1591, CS1573, CS0109
namespace pb
{
    [ProtoContract()]
    public partial class PlanetTiliItem : IExtensible
    {
        /// <summary>
        /// Protobuf-net fills this storage on read with any field whose number the contract does
        /// not declare, and writes it back on serialization. It is created lazily through
        /// GetExtensionObject only when createIfMissing is true.
        /// </summary>
        private IExtension __pbn__extensionData;

        [ProtoMember(1, IsRequired = false, Name = @"max", DataFormat = DataFormat.TwosComplement)]
        public uint max
        {
            // Returns 0 when field 1 was absent from the payload or has been reset. The stored
            // null is what keeps it from being written back.
            get => __pbn__max.GetValueOrDefault();
            set => __pbn__max = value;
        }

        /// <summary>
        /// Protobuf-net finds this method by name (ShouldSerialize followed by the member name) and
        /// writes field 1 only when it returns true. That happens after any assignment, including
        /// an assignment of 0.
        /// </summary>
        public bool ShouldSerializemax() => __pbn__max != null;

        /// <summary>
        /// Clears presence for this field alone. Afterwards max reads 0 and field 1 is omitted on
        /// write, while the other fields keep their state.
        /// </summary>
        public void Resetmax() => __pbn__max = null;

        private uint? __pbn__max;

        [ProtoMember(2, IsRequired = false, Name = @"recover", DataFormat = DataFormat.TwosComplement)]
        public uint recover
        {
            get => __pbn__recover.GetValueOrDefault();
            set => __pbn__recover = value;
        }

        public bool ShouldSerializerecover() => __pbn__recover != null;

        public void Resetrecover() => __pbn__recover = null;

        private uint? __pbn__recover;

        [ProtoMember(3, IsRequired = false, Name = @"time", DataFormat = DataFormat.TwosComplement)]
        public uint time
        {
            get => __pbn__time.GetValueOrDefault();
            set => __pbn__time = value;
        }

        public bool ShouldSerializetime() => __pbn__time != null;

        public void Resettime() => __pbn__time = null;

        private uint? __pbn__time;

        [ProtoMember(4, IsRequired = false, Name = @"vipRecover", DataFormat = DataFormat.TwosComplement)]
        public uint vipRecover
        {
            // Setting vipRecover = 0 makes ShouldSerializevipRecover true, so two bytes are
            // written: key (4<<3)|0 = 32 and a zero varint. ResetvipRecover then drops both bytes.
            get => __pbn__vipRecover.GetValueOrDefault();
            set => __pbn__vipRecover = value;
        }

        public bool ShouldSerializevipRecover() => __pbn__vipRecover != null;

        public void ResetvipRecover() => __pbn__vipRecover = null;

        private uint? __pbn__vipRecover;

        [ProtoMember(5, IsRequired = false, Name = @"vipMax", DataFormat = DataFormat.TwosComplement)]
        public uint vipMax
        {
            get => __pbn__vipMax.GetValueOrDefault();
            set => __pbn__vipMax = value;
        }

        public bool ShouldSerializevipMax() => __pbn__vipMax != null;

        public void ResetvipMax() => __pbn__vipMax = null;

        private uint? __pbn__vipMax;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [ProtoContract()]
    public partial class PlanetShieldItem : IExtensible
    {
        private IExtension __pbn__extensionData;

        /// <summary>
        /// This is the only field declared on PlanetShieldItem. Any other field number arriving in
        /// this message lands in extension data rather than failing the read.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"max", DataFormat = DataFormat.TwosComplement)]
        public uint max
        {
            get => __pbn__max.GetValueOrDefault();
            set => __pbn__max = value;
        }

        public bool ShouldSerializemax() => __pbn__max != null;

        public void Resetmax() => __pbn__max = null;

        private uint? __pbn__max;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [ProtoContract()]
    public partial class PlanetPriceItem : IExtensible
    {
        private IExtension __pbn__extensionData;

        public PlanetPriceItem()
        {
            // Starts empty and has a private setter, so deserialization appends to it. The list
            // lives at field 2 and the contract declares no field 1, so field-1 data would go to
            // extension data.
            buildingPrice = new List<uint>();
        }

        /// <summary>
        /// The list is not marked packed, so each element is written with its own tag. For [3, 300]
        /// that is 1+1 bytes for the first element and 1+2 bytes for the second.
        /// </summary>
        [ProtoMember(2, DataFormat = DataFormat.TwosComplement)]
        public List<uint> buildingPrice { get; private set; }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [ProtoContract()]
    public partial class PlanetConfig : IExtensible
    {
        private IExtension __pbn__extensionData;

        public PlanetConfig()
        {
            // Only price is created up front. tili and shield stay null until assigned or read
            // from fields 1 and 2, so code must null-check them, while price can be iterated
            // directly.
            price = new List<PlanetPriceItem>();
        }

        /// <summary>
        /// Nested message written length-delimited under field 1. A null reference is skipped
        /// entirely, so the receiver sees it as absent.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"tili", DataFormat = DataFormat.Default)]
        public PlanetTiliItem tili { get; set; }

        [ProtoMember(2, IsRequired = false, Name = @"shield", DataFormat = DataFormat.Default)]
        public PlanetShieldItem shield { get; set; }

        [ProtoMember(3, IsRequired = false, Name = @"buildingNum", DataFormat = DataFormat.TwosComplement)]
        public uint buildingNum
        {
            get => __pbn__buildingNum.GetValueOrDefault();
            set => __pbn__buildingNum = value;
        }

        public bool ShouldSerializebuildingNum() => __pbn__buildingNum != null;

        public void ResetbuildingNum() => __pbn__buildingNum = null;

        private uint? __pbn__buildingNum;

        [ProtoMember(4, IsRequired = false, Name = @"buildingLength", DataFormat = DataFormat.TwosComplement)]
        public uint buildingLength
        {
            get => __pbn__buildingLength.GetValueOrDefault();
            set => __pbn__buildingLength = value;
        }

        public bool ShouldSerializebuildingLength() => __pbn__buildingLength != null;

        public void ResetbuildingLength() => __pbn__buildingLength = null;

        private uint? __pbn__buildingLength;

        [ProtoMember(5, IsRequired = false, Name = @"maxHP", DataFormat = DataFormat.TwosComplement)]
        public uint maxHP
        {
            get => __pbn__maxHP.GetValueOrDefault();
            set => __pbn__maxHP = value;
        }

        public bool ShouldSerializemaxHP() => __pbn__maxHP != null;

        public void ResetmaxHP() => __pbn__maxHP = null;

        private uint? __pbn__maxHP;

        [ProtoMember(6, IsRequired = false, Name = @"repairRate", DataFormat = DataFormat.FixedSize)]
        public float repairRate
        {
            // FixedSize stores repairRate as a 4-byte fixed32 after its tag, regardless of
            // magnitude. An unset value reads as 0f, just as an explicit 0 does.
            get => __pbn__repairRate.GetValueOrDefault();
            set => __pbn__repairRate = value;
        }

        public bool ShouldSerializerepairRate() => __pbn__repairRate != null;

        public void ResetrepairRate() => __pbn__repairRate = null;

        private float? __pbn__repairRate;

        /// <summary>
        /// Each PlanetPriceItem is written as a separate length-delimited entry tagged 7 and read
        /// back in wire order. Because each entry holds its own buildingPrice list, price is in
        /// effect a list of lists of uint.
        /// </summary>
        [ProtoMember(7, DataFormat = DataFormat.Default)]
        public List<PlanetPriceItem> price { get; private set; }

        [ProtoMember(8, IsRequired = false, Name = @"totalPrice", DataFormat = DataFormat.TwosComplement)]
        public uint totalPrice
        {
            get => __pbn__totalPrice.GetValueOrDefault();
            set => __pbn__totalPrice = value;
        }

        public bool ShouldSerializetotalPrice() => __pbn__totalPrice != null;

        public void ResettotalPrice() => __pbn__totalPrice = null;

        private uint? __pbn__totalPrice;

        [ProtoMember(9, IsRequired = false, Name = @"handBook", DataFormat = DataFormat.TwosComplement)]
        public uint handBook
        {
            get => __pbn__handBook.GetValueOrDefault();
            set => __pbn__handBook = value;
        }

        public bool ShouldSerializehandBook() => __pbn__handBook != null;

        public void ResethandBook() => __pbn__handBook = null;

        private uint? __pbn__handBook;

        [ProtoMember(10, IsRequired = false, Name = @"planetId", DataFormat = DataFormat.TwosComplement)]
        public uint planetId
        {
            // planetId sits at field 10, whose key 10<<3 = 80 still fits in one byte. Keys need
            // two bytes only from field 16 upward.
            get => __pbn__planetId.GetValueOrDefault();
            set => __pbn__planetId = value;
        }

        public bool ShouldSerializeplanetId() => __pbn__planetId != null;

        public void ResetplanetId() => __pbn__planetId = null;

        private uint? __pbn__planetId;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }


    [ProtoContract()]
    public partial class PlanetConfigAry : IExtensible
    {
        private IExtension __pbn__extensionData;

        public PlanetConfigAry()
        {
            // Created here so the wrapper always exposes a list. Reading a payload with N field-1
            // entries adds N PlanetConfig objects in the order they appear.
            ary = new List<PlanetConfig>();
        }

        [ProtoMember(1, DataFormat = DataFormat.Default)]
        public List<PlanetConfig> ary { get; private set; }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }


    [ProtoContract()]
    public partial class PlanetMaxConfig : IExtensible
    {
        private IExtension __pbn__extensionData;

        [ProtoMember(1, IsRequired = false, Name = @"planetMax", DataFormat = DataFormat.TwosComplement)]
        public uint planetMax
        {
            // Reads 0 when absent. ResetplanetMax restores absence without affecting
            // planetMaxTest, and each field has its own ShouldSerialize check.
            get => __pbn__planetMax.GetValueOrDefault();
            set => __pbn__planetMax = value;
        }

        public bool ShouldSerializeplanetMax() => __pbn__planetMax != null;

        public void ResetplanetMax() => __pbn__planetMax = null;

        private uint? __pbn__planetMax;

        [ProtoMember(2, IsRequired = false, Name = @"planetMaxTest", DataFormat = DataFormat.TwosComplement)]
        public uint planetMaxTest
        {
            get => __pbn__planetMaxTest.GetValueOrDefault();
            set => __pbn__planetMaxTest = value;
        }

        public bool ShouldSerializeplanetMaxTest() => __pbn__planetMaxTest != null;

        public void ResetplanetMaxTest() => __pbn__planetMaxTest = null;

        private uint? __pbn__planetMaxTest;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }


    [ProtoContract()]
    public partial class PlanetMaxConfigAry : IExtensible
    {
        private IExtension __pbn__extensionData;

        public PlanetMaxConfigAry()
        {
            // Pre-created with a private setter so deserialization fills this instance; with no
            // entries it stays empty rather than null.
            ary = new List<PlanetMaxConfig>();
        }

        [ProtoMember(1, DataFormat = DataFormat.Default)]
        public List<PlanetMaxConfig> ary { get; private set; }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }


    [ProtoContract()]
    public partial class CoefficientConfigAry : IExtensible
    {
        private IExtension __pbn__extensionData;

        public CoefficientConfigAry()
        {
            // Same pattern as the other wrappers: an empty list until the serializer appends
            // CoefficientConfig entries from field 1.
            ary = new List<CoefficientConfig>();
        }

        [ProtoMember(1, DataFormat = DataFormat.Default)]
        public List<CoefficientConfig> ary { get; private set; }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }


    [ProtoContract()]
    public partial class CoefficientConfig : IExtensible
    {
        private IExtension __pbn__extensionData;

        [ProtoMember(1, IsRequired = false, Name = @"planetId", DataFormat = DataFormat.TwosComplement)]
        public uint planetId
        {
            // planetId is field 1 here and in PlanetCurseConfig but field 10 in PlanetConfig.
            // Field numbers are scoped to their message, so these do not clash on the wire.
            get => __pbn__planetId.GetValueOrDefault();
            set => __pbn__planetId = value;
        }

        public bool ShouldSerializeplanetId() => __pbn__planetId != null;

        public void ResetplanetId() => __pbn__planetId = null;

        private uint? __pbn__planetId;

        [ProtoMember(2, IsRequired = false, Name = @"coefficient", DataFormat = DataFormat.TwosComplement)]
        public uint coefficient
        {
            // An unset coefficient reads as 0, the same as an explicit 0. Only
            // ShouldSerializecoefficient tells the two apart.
            get => __pbn__coefficient.GetValueOrDefault();
            set => __pbn__coefficient = value;
        }

        public bool ShouldSerializecoefficient() => __pbn__coefficient != null;

        public void Resetcoefficient() => __pbn__coefficient = null;

        private uint? __pbn__coefficient;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }


    [ProtoContract()]
    public partial class PlanetCurseConfigAry : IExtensible
    {
        private IExtension __pbn__extensionData;

        public PlanetCurseConfigAry()
        {
            // Created empty here; each field-1 entry in the payload becomes one PlanetCurseConfig
            // appended in wire order.
            ary = new List<PlanetCurseConfig>();
        }

        [ProtoMember(1, DataFormat = DataFormat.Default)]
        public List<PlanetCurseConfig> ary { get; private set; }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [ProtoContract()]
    public partial class PlanetCurseConfig : IExtensible
    {
        private IExtension __pbn__extensionData;

        public PlanetCurseConfig()
        {
            // Only level is pre-created. privateStart stays absent until it is set and reads as ""
            // in the meantime.
            level = new List<curseRateAndLevel>();
        }

        [ProtoMember(1, IsRequired = false, Name = @"planetId", DataFormat = DataFormat.TwosComplement)]
        public uint planetId
        {
            get => __pbn__planetId.GetValueOrDefault();
            set => __pbn__planetId = value;
        }

        public bool ShouldSerializeplanetId() => __pbn__planetId != null;

        public void ResetplanetId() => __pbn__planetId = null;

        private uint? __pbn__planetId;

        [ProtoMember(2, IsRequired = false, Name = @"privateStart", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string privateStart
        {
            // The getter never returns null, so an absent privateStart and an explicit "" look the
            // same to readers. ShouldSerializeprivateStart is the only way to tell them apart.
            get => __pbn__privateStart ?? "";
            set => __pbn__privateStart = value;
        }

        public bool ShouldSerializeprivateStart() => __pbn__privateStart != null;

        public void ResetprivateStart() => __pbn__privateStart = null;

        private string __pbn__privateStart;

        /// <summary>
        /// Repeated curseRateAndLevel at field 3. Each entry is its own length-delimited message,
        /// and read order is kept.
        /// </summary>
        [ProtoMember(3, DataFormat = DataFormat.Default)]
        public List<curseRateAndLevel> level { get; private set; }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [ProtoContract()]
    public partial class curseRateAndLevel : IExtensible
    {
        private IExtension __pbn__extensionData;

        [ProtoMember(1, IsRequired = false, Name = @"curseRate", DataFormat = DataFormat.TwosComplement)]
        public uint curseRate
        {
            // An entry carrying neither field still decodes as a list element, with curseRate and
            // day both reading 0.
            get => __pbn__curseRate.GetValueOrDefault();
            set => __pbn__curseRate = value;
        }

        public bool ShouldSerializecurseRate() => __pbn__curseRate != null;

        public void ResetcurseRate() => __pbn__curseRate = null;

        private uint? __pbn__curseRate;

        [ProtoMember(2, IsRequired = false, Name = @"day", DataFormat = DataFormat.TwosComplement)]
        public uint day
        {
            get => __pbn__day.GetValueOrDefault();
            set => __pbn__day = value;
        }

        public bool ShouldSerializeday() => __pbn__day != null;

        public void Resetday() => __pbn__day = null;

        private uint? __pbn__day;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
