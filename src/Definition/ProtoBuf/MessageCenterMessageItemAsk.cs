/*
 * Wraps one optional string, askUrl, as protobuf tag 1. The getter returns "" when the field is
 * unset, ShouldSerializeaskUrl keeps an unset value off the wire, and unknown tags read in are
 * kept in the extension holder for re-serialization.
 */
using ProtoBuf;

namespace pb
{
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemAsk : IExtensible
    {
        private IExtension __pbn__extensionData;
        [global::System.ComponentModel.DefaultValue("")]
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"askUrl", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string askUrl
        {
            get { return __pbn__askUrl ?? ""; }
            set { __pbn__askUrl = value; }
        }
        public bool ShouldSerializeaskUrl()
        {
            return __pbn__askUrl != null;
        }
        public void ResetaskUrl()
        {
            __pbn__askUrl = null;
        }
        private string __pbn__askUrl;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
