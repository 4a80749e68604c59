/*
 * Protobuf-net chat message with six fields at tags 1 to 6: type and forwarding enums, source UID,
 * target, and raw byte payloads for content and extension data. Every field keeps a nullable or
 * reference backing field, so an unset field is left out when serializing, and the matching Reset
 * method returns it to that unset state.
 */
namespace pb
{
    [global::ProtoBuf.ProtoContract()]
    public class ChatMsg : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// Nullable enums tell unset apart from the enum's zero value: setting Type to zero still
        /// writes it, while an unset Type reads as zero but is omitted.
        /// </summary>
        private MSG_TYPE? __pbn__Type;
        private FORWARD_TYPE? __pbn__FType;
        private string __pbn__SrcUID;
        private string __pbn__Target;
        private byte[] __pbn__Content;
        private byte[] __pbn__Ext;

        [global::ProtoBuf.ProtoMember(1)]
        public MSG_TYPE Type
        {
            get { return __pbn__Type ?? default; }
            set { __pbn__Type = value; }
        }
        public bool ShouldSerializeType() => __pbn__Type != null;
        public void ResetType() => __pbn__Type = null;

        [global::ProtoBuf.ProtoMember(2)]
        public FORWARD_TYPE FType
        {
            get { return __pbn__FType ?? default; }
            set { __pbn__FType = value; }
        }
        public bool ShouldSerializeFType() => __pbn__FType != null;
        public void ResetFType() => __pbn__FType = null;

        [global::ProtoBuf.ProtoMember(3)]
        public string SrcUID
        {
            get { return __pbn__SrcUID ?? ""; }
            set { __pbn__SrcUID = value; }
        }
        public bool ShouldSerializeSrcUID() => __pbn__SrcUID != null;
        public void ResetSrcUID() => __pbn__SrcUID = null;

        [global::ProtoBuf.ProtoMember(4)]
        public string Target
        {
            get { return __pbn__Target ?? ""; }
            set { __pbn__Target = value; }
        }
        public bool ShouldSerializeTarget() => __pbn__Target != null;
        public void ResetTarget() => __pbn__Target = null;

        [global::ProtoBuf.ProtoMember(5)]
        public byte[] Content
        {
            // Unlike the string fields, the byte payloads have no empty fallback, so an unset
            // Content reads as null.
            get { return __pbn__Content; }
            set { __pbn__Content = value; }
        }
        public bool ShouldSerializeContent() => __pbn__Content != null;
        public void ResetContent() => __pbn__Content = null;

        [global::ProtoBuf.ProtoMember(6)]
        public byte[] Ext
        {
            get { return __pbn__Ext; }
            set { __pbn__Ext = value; }
        }
        public bool ShouldSerializeExt() => __pbn__Ext != null;
        public void ResetExt() => __pbn__Ext = null;

        /// <summary>
        /// Hands protobuf-net the extension store kept in __pbn__extensionData, passing
        /// createIfMissing through unchanged.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
