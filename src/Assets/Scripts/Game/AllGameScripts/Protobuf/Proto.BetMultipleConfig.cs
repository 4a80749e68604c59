/*
 * Holds one bet-multiple configuration record for protobuf-net, with two unsigned numbers and two
 * strings. Each value is kept in a nullable backing field, so an unset field can be told apart
 * from one set to its default. The serializer calls the ShouldSerialize methods to skip unset
 * fields, and the Reset methods make a field unset again.
 */
namespace pb
{
    [global::ProtoBuf.ProtoContract()]
    public partial class BetMultipleConfig : global::ProtoBuf.IExtensible
    {

        [global::ProtoBuf.ProtoMember(1)]
        public uint multiple
        {
            // Reads 0 while the field is unset. Assigning 0 still marks it set, so it is then
            // written.
            get { return __pbn__multiple.GetValueOrDefault(); }
            set { __pbn__multiple = value; }
        }

        [global::ProtoBuf.ProtoMember(2)]
        public uint planet
        {
            get { return __pbn__planet.GetValueOrDefault(); }
            set { __pbn__planet = value; }
        }

        [global::ProtoBuf.ProtoMember(3)]
        [global::System.ComponentModel.DefaultValue("")]
        public string version
        {
            // A null backing value reads as the empty string, which matches the DefaultValue
            // attribute. Assigning null makes the field unset again.
            get { return __pbn__version ?? ""; }
            set { __pbn__version = value; }
        }

        [global::ProtoBuf.ProtoMember(4)]
        [global::System.ComponentModel.DefaultValue("")]
        public string conditionType
        {
            get { return __pbn__conditionType ?? ""; }
            set { __pbn__conditionType = value; }
        }

        #region IExtensible
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            // Keeps wire fields with unknown tags so they survive re-serialization. The store is
            // created only when createIfMissing asks for it.
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }
        #endregion

        #region Nullable backing properties

        private uint? __pbn__multiple;
        public bool ShouldSerializemultiple() => __pbn__multiple != null;
        public void Resetmultiple() => __pbn__multiple = null;
        private uint? __pbn__planet;
        public bool ShouldSerializeplanet() => __pbn__planet != null;
        public void Resetplanet() => __pbn__planet = null;
        private string __pbn__version;
        public bool ShouldSerializeversion() => __pbn__version != null;
        public void Resetversion() => __pbn__version = null;
        private string __pbn__conditionType;
        public bool ShouldSerializeconditionType() => __pbn__conditionType != null;
        public void ResetconditionType() => __pbn__conditionType = null;
        #endregion

    }
}
