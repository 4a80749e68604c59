/*
 * Carries the reply to a carnival bomb action: a result code, a current count, a list of
 * per-friend line entries, optional reward and planet sub-messages, and a defend type. Scalar
 * fields use nullable backing fields, so unset values are skipped on serialization. The two
 * sub-messages are plain references and stay null unless they are sent or assigned.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace pb
{

    [global::ProtoBuf.ProtoContract()]
    public partial class CarinvalBoomDownRsp : global::ProtoBuf.IExtensible
    {
        public CarinvalBoomDownRsp()
        {

            // Only line is created up front. Data and planet are not, so readers must check them
            // for null.
            this.line = new List<CarinvalBoomLineRsp>();
        }

        /// <summary>
        /// 0:成功    1:超时  2:炸弹爆炸3:炸弹被偷了4:重复点击5:系统错误
        /// </summary>

        [global::ProtoBuf.ProtoMember(1)]
        public int ret
        {
            // Reads 0, the documented success code, when the field was never set, so an absent ret
            // reads the same as success.
            get { return __pbn__ret.GetValueOrDefault(); }
            set { __pbn__ret = value; }
        }

        /// <summary>
        /// 当前地雷个数
        /// </summary>

        [global::ProtoBuf.ProtoMember(2)]
        public int boom
        {
            get { return __pbn__boom.GetValueOrDefault(); }
            set { __pbn__boom = value; }
        }
        /// <summary>
        /// 好友排行
        /// </summary>

        [global::ProtoBuf.ProtoMember(3)]
        public List<CarinvalBoomLineRsp> line { get; private set; }

        [global::ProtoBuf.ProtoMember(4)]
        public CommonRewardData data { get; set; }

        [global::ProtoBuf.ProtoMember(5)]
        public PlanetData planet { get; set; }

        [global::ProtoBuf.ProtoMember(6)]
        [global::System.ComponentModel.DefaultValue(ATTACK_DEFEND_TYPE.NotDefend)]
        public ATTACK_DEFEND_TYPE defendType
        {
            // Falls back to NotDefend when unset, which matches the DefaultValue attribute. An
            // explicitly assigned NotDefend is still serialized, because ShouldSerializedefendType
            // checks only for null.
            get { return __pbn__defendType ?? ATTACK_DEFEND_TYPE.NotDefend; }
            set { __pbn__defendType = value; }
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
        private int? __pbn__boom;
        public bool ShouldSerializeboom() => __pbn__boom != null;
        public void Resetboom() => __pbn__boom = null;
        private ATTACK_DEFEND_TYPE? __pbn__defendType;
        public bool ShouldSerializedefendType() => __pbn__defendType != null;
        public void ResetdefendType() => __pbn__defendType = null;
        #endregion

    }
}
