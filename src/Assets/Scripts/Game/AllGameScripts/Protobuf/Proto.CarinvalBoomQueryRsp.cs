/*
 * Carries the reply to a carnival bomb query: a result code, an avatar marker and avatar string, a
 * 64-bit bomb id, the list of friend line entries, a name and a remaining time. Scalar and string
 * fields use nullable backing members, so unset values read as 0 or the empty string and are
 * skipped on serialization. The line list is created in the constructor and filled in place.
 */
using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;

namespace pb
{

    [global::ProtoBuf.ProtoContract()]
    public partial class CarinvalBoomQueryRsp : global::ProtoBuf.IExtensible
    {
        public CarinvalBoomQueryRsp()
        {

            // Created here so line is not null after construction, even when the reply has no
            // entries.
            this.line = new List<CarinvalBoomLineRsp>();
        }

        /// <summary>
        /// 1:炸弹时机未到, 数据正常  2:无
        /// </summary>

        [global::ProtoBuf.ProtoMember(1)]
        public int ret
        {
            // Reads 0 when unset, which matches neither documented code 1 nor code 2.
            get { return __pbn__ret.GetValueOrDefault(); }
            set { __pbn__ret = value; }
        }

        /// <summary>
        /// 当前头像标记
        /// </summary>

        [global::ProtoBuf.ProtoMember(2)]
        public int curPic
        {
            get { return __pbn__curPic.GetValueOrDefault(); }
            set { __pbn__curPic = value; }
        }
        /// <summary>
        ///  fb头像
        /// </summary>

        [global::ProtoBuf.ProtoMember(3)]
        [global::System.ComponentModel.DefaultValue("")]
        public string fbPic
        {
            // Returns the empty string when no avatar string was sent, so an empty check, not a
            // null check, detects that it is absent.
            get { return __pbn__fbPic ?? ""; }
            set { __pbn__fbPic = value; }
        }

        [global::ProtoBuf.ProtoMember(4)]
        public ulong boomId
        {
            // A ulong, so the full 64-bit id is kept. An unset id reads as 0.
            get { return __pbn__boomId.GetValueOrDefault(); }
            set { __pbn__boomId = value; }
        }

        [global::ProtoBuf.ProtoMember(5)]
        public List<CarinvalBoomLineRsp> line { get; private set; }

        /// <summary>
        /// 名字
        /// </summary>

        [global::ProtoBuf.ProtoMember(6)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name
        {
            get { return __pbn__name ?? ""; }
            set { __pbn__name = value; }
        }

        /// <summary>
        /// 剩余时间， 过期后当做未收到这个排行数据来处理
        /// </summary>

        [global::ProtoBuf.ProtoMember(7)]
        public int expire
        {
            // An unset value reads as 0. ShouldSerializeexpire tells that apart from a sent 0.
            get { return __pbn__expire.GetValueOrDefault(); }
            set { __pbn__expire = value; }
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
        private int? __pbn__curPic;
        public bool ShouldSerializecurPic() => __pbn__curPic != null;
        public void ResetcurPic() => __pbn__curPic = null;
        private string __pbn__fbPic;
        public bool ShouldSerializefbPic() => __pbn__fbPic != null;
        public void ResetfbPic() => __pbn__fbPic = null;
        private ulong? __pbn__boomId;
        public bool ShouldSerializeboomId() => __pbn__boomId != null;
        public void ResetboomId() => __pbn__boomId = null;
        private string __pbn__name;
        public bool ShouldSerializename() => __pbn__name != null;
        public void Resetname() => __pbn__name = null;
        private int? __pbn__expire;
        public bool ShouldSerializeexpire() => __pbn__expire != null;
        public void Resetexpire() => __pbn__expire = null;
        #endregion

    }
}
