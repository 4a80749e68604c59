/*
 * Wraps a repeated list of bet-multiple records as protobuf field 1, so a whole table of them
 * travels as one message.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace pb
{

    [global::ProtoBuf.ProtoContract()]
    public partial class BetMultipleConfigAry : global::ProtoBuf.IExtensible
    {
        public BetMultipleConfigAry()
        {

            // The list exists from construction and has a private setter, so items are added to it
            // rather than the list being replaced.
            this.ary = new List<BetMultipleConfig>();
        }

        [global::ProtoBuf.ProtoMember(1)]
        public List<BetMultipleConfig> ary { get; private set; }

        #region IExtensible
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }
        #endregion

    }
}
