/*
 * Carries a list of CommonRewardItem entries plus two optional fields, subType and defendType, as
 * a protobuf contract. The optional fields use nullable backing fields, so ShouldSerialize can
 * leave unset ones off the wire. The reward list is created in the constructor, so it is never
 * null on a new object.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace pb
{
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemCarnivalBoom : IExtensible
    {
        public MessageCenterMessageItemCarnivalBoom()
        {
            this.reward = new List<CommonRewardItem>();
        }
        private IExtension __pbn__extensionData;
        /// <summary>
        /// Repeated tag 1: each CommonRewardItem becomes its own entry, and an empty list writes
        /// nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"reward")]
        public List<CommonRewardItem> reward { get; private set; }

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"subType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int subType
        {
            get { return __pbn__subType ?? default(int); }
            set { __pbn__subType = value; }
        }
        public bool ShouldSerializesubType()
        {
            return __pbn__subType != null;
        }
        public void ResetsubType()
        {
            __pbn__subType = null;
        }
        private int? __pbn__subType;

        [global::System.ComponentModel.DefaultValue(ATTACK_DEFEND_TYPE.NotDefend)]
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"defendType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ATTACK_DEFEND_TYPE defendType
        {
            // An unset defendType reads as ATTACK_DEFEND_TYPE.NotDefend, matching the DefaultValue
            // attribute. Assigning NotDefend explicitly still counts as present and is written as
            // tag 3.
            get { return __pbn__defendType ?? ATTACK_DEFEND_TYPE.NotDefend; }
            set { __pbn__defendType = value; }
        }
        public bool ShouldSerializedefendType()
        {
            return __pbn__defendType != null;
        }
        public void ResetdefendType()
        {
            __pbn__defendType = null;
        }
        private ATTACK_DEFEND_TYPE? __pbn__defendType;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
