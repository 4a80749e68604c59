/*
 * Describes one callback reward display config: two lists of common reward items, a list of
 * per-stage reward entries and a numeric id. The three lists are created in the constructor, and
 * only their contents change. The id uses a nullable backing field, so when unset it reads as 0
 * and is not serialized.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace pb
{

    [global::ProtoBuf.ProtoContract()]
    public partial class CallBackShowConfig : global::ProtoBuf.IExtensible
    {
        public CallBackShowConfig()
        {

            // Each list is created here, so none of the list properties is null after
            // construction, even when the message carries no items.
            this.speedReward = new List<CommonRewardItem>();
            this.callReward = new List<CommonRewardItem>();
            this.stageReward = new List<CallBackStageRewardItem>();
        }

        /// <summary>
        /// 找回bonus奖励
        /// </summary>

        [global::ProtoBuf.ProtoMember(1)]
        public List<CommonRewardItem> speedReward { get; private set; }

        /// <summary>
        /// 玩家回归奖励
        /// </summary>

        [global::ProtoBuf.ProtoMember(2)]
        public List<CommonRewardItem> callReward { get; private set; }

        /// <summary>
        /// 关卡指引奖励列表
        /// </summary>

        [global::ProtoBuf.ProtoMember(3)]
        public List<CallBackStageRewardItem> stageReward { get; private set; }

        /// <summary>
        /// 回归奖励ID 发配置表时作参数回传
        /// </summary>

        [global::ProtoBuf.ProtoMember(4)]
        public uint id
        {
            // Reads 0 when unset. Because the id is passed back as a parameter, it must be
            // assigned explicitly for a 0 to be sent.
            get { return __pbn__id.GetValueOrDefault(); }
            set { __pbn__id = value; }
        }

        #region IExtensible
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }
        #endregion

        #region Nullable backing properties

        private uint? __pbn__id;
        public bool ShouldSerializeid() => __pbn__id != null;
        public void Resetid() => __pbn__id = null;
        #endregion

    }
}
