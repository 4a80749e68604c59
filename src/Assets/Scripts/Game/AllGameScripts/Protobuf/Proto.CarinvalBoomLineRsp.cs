/*
 * Describes one friend's entry in the carnival bomb list: a line count, a state code, the friend's
 * uid and a display name. Each field is backed by a nullable member, so an unset value reads as 0
 * or the empty string and is omitted when serialized. The Reset methods return a field to unset.
 */
using System.ComponentModel;

namespace pb
{

    [global::ProtoBuf.ProtoContract()]
    public partial class CarinvalBoomLineRsp : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// 玩法的条数,某一个用户打的条数
        /// </summary>

        [global::ProtoBuf.ProtoMember(1)]
        public uint lineNum
        {
            get { return __pbn__lineNum.GetValueOrDefault(); }
            set { __pbn__lineNum = value; }
        }

        /// <summary>
        /// 1:已经完成   2:害怕     3:网络异常        
        /// </summary>

        [global::ProtoBuf.ProtoMember(2)]
        public uint state
        {
            // An unset state reads as 0, which is none of the documented codes 1 to 3, so it can
            // be told apart from them.
            get { return __pbn__state.GetValueOrDefault(); }
            set { __pbn__state = value; }
        }
        /// <summary>
        /// 好友Fuid
        /// </summary>

        [global::ProtoBuf.ProtoMember(3)]
        public uint fUid
        {
            // Returns 0 both for an unset uid and for an explicit 0. ShouldSerializefUid separates
            // the two cases.
            get { return __pbn__fUid.GetValueOrDefault(); }
            set { __pbn__fUid = value; }
        }

        /// <summary>
        /// 名字
        /// </summary>

        [global::ProtoBuf.ProtoMember(4)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            // Never null, so it can be displayed without a null check. Assigning null clears it.
            get { return __pbn__name ?? ""; }
            set { __pbn__name = value; }
        }

        #region IExtensible
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }
        #endregion

        #region Nullable backing properties

        private uint? __pbn__lineNum;
        public bool ShouldSerializelineNum() => __pbn__lineNum != null;
        public void ResetlineNum() => __pbn__lineNum = null;
        private uint? __pbn__state;
        public bool ShouldSerializestate() => __pbn__state != null;
        public void Resetstate() => __pbn__state = null;
        private uint? __pbn__fUid;
        public bool ShouldSerializefUid() => __pbn__fUid != null;
        public void ResetfUid() => __pbn__fUid = null;
        private string __pbn__name;
        public bool ShouldSerializename() => __pbn__name != null;
        public void Resetname() => __pbn__name = null;
        #endregion

    }
}
