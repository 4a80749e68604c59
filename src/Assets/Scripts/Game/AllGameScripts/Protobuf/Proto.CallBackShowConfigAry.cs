/*
 * Wraps a repeated list of callback show configs as protobuf field 1.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace pb
{

    [global::ProtoBuf.ProtoContract()]
    public partial class CallBackShowConfigAry : global::ProtoBuf.IExtensible
    {
        public CallBackShowConfigAry()
        {

            // Created at construction with a private setter, so the list is filled in place rather
            // than replaced.
            this.ary = new List<CallBackShowConfig>();
        }

        [global::ProtoBuf.ProtoMember(1)]
        public List<CallBackShowConfig> ary { get; private set; }

        #region IExtensible
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }
        #endregion

    }
}
