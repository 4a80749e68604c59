/*
 * Protobuf-net message with an int at field 1, a repeated BuildingData at field 2 and ints at
 * fields 3 and 4. The ints report presence through ShouldSerialize, so a value explicitly set to 0
 * is still written while an untouched one is omitted. Reset returns a field to that omitted state.
 */
using System.Collections.Generic;
using ProtoBuf;

#pragma warning disable CS0612, CS0618, CS1591, CS1573, CS0109
namespace pb
{
    [ProtoContract()]
    public partial class PlanetData : IExtensible
    {
        private IExtension __pbn__extensionData;

        public PlanetData()
        {
            // Created up front with a private setter so the serializer fills this list in place.
            // With no field-2 entries it stays empty, never null.
            building = new List<BuildingData>();
        }

        [ProtoMember(1, IsRequired = false, Name = @"curPlanet", DataFormat = DataFormat.TwosComplement)]
        public int curPlanet
        {
            get => __pbn__curPlanet.GetValueOrDefault();
            set => __pbn__curPlanet = value;
        }

        public bool ShouldSerializecurPlanet() => __pbn__curPlanet != null;

        public void ResetcurPlanet() => __pbn__curPlanet = null;

        private int? __pbn__curPlanet;

        [ProtoMember(2, DataFormat = DataFormat.Default)]
        public List<BuildingData> building { get; private set; }

        [ProtoMember(3, IsRequired = false, Name = @"star", DataFormat = DataFormat.TwosComplement)]
        public int star
        {
            get => __pbn__star.GetValueOrDefault();
            set => __pbn__star = value;
        }

        public bool ShouldSerializestar() => __pbn__star != null;

        public void Resetstar() => __pbn__star = null;

        private int? __pbn__star;

        [ProtoMember(4, IsRequired = false, Name = @"shield", DataFormat = DataFormat.TwosComplement)]
        public int shield
        {
            // An unset shield reads as 0, the same as an explicit 0. ShouldSerializeshield is the
            // only way to tell them apart, and a negative value is written as a 10-byte varint.
            get => __pbn__shield.GetValueOrDefault();
            set => __pbn__shield = value;
        }

        public bool ShouldSerializeshield() => __pbn__shield != null;

        public void Resetshield() => __pbn__shield = null;

        private int? __pbn__shield;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
