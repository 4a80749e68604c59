/*
 * Carries a single signed result code as protobuf field 1. An unset code reads as 0 and is left
 * out when serialized, while an explicitly set 0 is written.
 */
namespace pb
{
    [global::ProtoBuf.ProtoContract()]
    public partial class BeyondFriendResportRsp : global::ProtoBuf.IExtensible
    {

        [global::ProtoBuf.ProtoMember(1)]
        public int ret
        {
            get { return __pbn__ret.GetValueOrDefault(); }
            set { __pbn__ret = value; }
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
        /// <summary>
        /// The serializer checks this before writing field 1.
        /// </summary>
        public bool ShouldSerializeret() => __pbn__ret != null;
        public void Resetret() => __pbn__ret = null;
        #endregion

    }
}
