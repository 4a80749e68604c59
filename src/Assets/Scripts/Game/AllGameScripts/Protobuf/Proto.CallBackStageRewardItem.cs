/*
 * Pairs a list of common reward items with an unsigned multiplier for one stage entry inside a
 * callback show config.
 */
using System.Collections.Generic;

namespace pb
{
    [global::ProtoBuf.ProtoContract()]
    public partial class CallBackStageRewardItem : global::ProtoBuf.IExtensible
    {
        public CallBackStageRewardItem()
        {

            // Initialized here so reward is not null after construction, including when no items
            // arrive.
            this.reward = new List<CommonRewardItem>();
        }

        /// <summary>
        /// 奖励结构
        /// </summary>

        [global::ProtoBuf.ProtoMember(1)]
        public List<CommonRewardItem> reward { get; private set; }

        /// <summary>
        /// 奖励倍数
        /// </summary>

        [global::ProtoBuf.ProtoMember(2)]
        public uint rewardNum
        {
            // An unset multiplier reads as 0, not 1. ShouldSerializerewardNum tells that apart
            // from an explicit 0.
            get { return __pbn__rewardNum.GetValueOrDefault(); }
            set { __pbn__rewardNum = value; }
        }

        #region IExtensible
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }
        #endregion

        #region Nullable backing properties

        private uint? __pbn__rewardNum;
        public bool ShouldSerializerewardNum() => __pbn__rewardNum != null;
        public void ResetrewardNum() => __pbn__rewardNum = null;
        #endregion

    }
}
