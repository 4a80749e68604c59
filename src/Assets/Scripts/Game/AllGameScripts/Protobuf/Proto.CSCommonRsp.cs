/*
 * Carries a generic response made of a signed result code and a string payload, fields 1 and 2.
 * Each has a nullable backing field, so unset values read as 0 and the empty string and are
 * skipped on serialization.
 */
namespace pb
{
    [global::ProtoBuf.ProtoContract()]
    public partial class CSCommonRsp : global::ProtoBuf.IExtensible
    {

        [global::ProtoBuf.ProtoMember(1)]
        public int ret
        {
            get { return __pbn__ret.GetValueOrDefault(); }
            set { __pbn__ret = value; }
        }

        [global::ProtoBuf.ProtoMember(2)]
        [global::System.ComponentModel.DefaultValue("")]
        public string data
        {
            // Never returns null, so callers can parse or compare it without a null check.
            // Assigning null clears the field.
            get { return __pbn__data ?? ""; }
            set { __pbn__data = value; }
        }

        #region IExtensible
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }
        #endregion

        #region Nullable backing properties

        private int? __pbn__ret;
        public bool ShouldSerializeret() => __pbn__ret != null;
        public void Resetret() => __pbn__ret = null;
        private string __pbn__data;
        public bool ShouldSerializedata() => __pbn__data != null;
        public void Resetdata() => __pbn__data = null;
        #endregion

    }
}
