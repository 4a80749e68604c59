/*
 * Holds one message-center entry as a protobuf contract with twenty tagged members. Tags 1–14 and
 * 17–20 are optional scalars or strings, tag 15 is a repeated list of
 * MessageCenterMessageItemSubMessage, and tag 16 is a raw byte payload. Each optional member pairs
 * a public property with a nullable private backing field, so the object can tell "never set"
 * apart from "set to the default value". protobuf-net maps tags to properties through the
 * ProtoMember attributes and calls each ShouldSerializeX before writing, so unset fields are
 * skipped. Tags it does not recognise are kept in the extension holder, so they survive a read
 * followed by a rewrite.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace pb
{
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItem : IExtensible
    {
        public MessageCenterMessageItem()
        {
            // Created up front so subMessageList is never null on a new object, even when no tag
            // 15 arrives. Because the setter is private, other code adds or removes items rather
            // than assigning a new list.
            this.subMessageList = new List<MessageCenterMessageItemSubMessage>();
        }
        /// <summary>
        /// Holder for wire fields whose tags this contract does not declare. It stays null until
        /// GetExtensionObject is asked to create it.
        /// </summary>
        private IExtension __pbn__extensionData;
        /// <summary>
        /// Tag 1 is an unsigned varint. Because the getter reports 0 when the field is absent,
        /// check ShouldSerializetype to learn whether a value was really set. Example: after type =
        /// 0, the backing field holds 0, ShouldSerializetype returns true and tag 1 is written with
        /// 0. After Resettype, the getter still returns 0, but tag 1 is left out.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint type
        {
            get { return __pbn__type ?? default(uint); }
            set { __pbn__type = value; }
        }
        /// <summary>
        /// protobuf-net finds this method by its name, ShouldSerialize followed by the property
        /// name. A false result means tag 1 is omitted from the output.
        /// </summary>
        public bool ShouldSerializetype()
        {
            return __pbn__type != null;
        }
        /// <summary>
        /// Clears presence instead of storing 0, so the next serialization leaves tag 1 out
        /// entirely.
        /// </summary>
        public void Resettype()
        {
            __pbn__type = null;
        }
        /// <summary>
        /// null means unset; any value, 0 included, means set.
        /// </summary>
        private uint? __pbn__type;

        /// <summary>
        /// The attribute's empty string matches the fallback the getter returns below.
        /// </summary>
        [global::System.ComponentModel.DefaultValue("")]
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string name
        {
            // Never returns null, because an unset name reads as "". Assigning null clears the
            // backing field, which makes ShouldSerializename false, the same effect as Resetname.
            // Assigning "" keeps the field present, and an empty string is written under tag 2.
            get { return __pbn__name ?? ""; }
            set { __pbn__name = value; }
        }
        public bool ShouldSerializename()
        {
            return __pbn__name != null;
        }
        public void Resetname()
        {
            __pbn__name = null;
        }
        private string __pbn__name;

        /// <summary>
        /// Tags 3 through 8 follow the same pattern as type: unsigned varints that read 0 when
        /// unset and are written only after an assignment.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"sex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint sex
        {
            get { return __pbn__sex ?? default(uint); }
            set { __pbn__sex = value; }
        }
        public bool ShouldSerializesex()
        {
            return __pbn__sex != null;
        }
        public void Resetsex()
        {
            __pbn__sex = null;
        }
        private uint? __pbn__sex;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint time
        {
            get { return __pbn__time ?? default(uint); }
            set { __pbn__time = value; }
        }
        public bool ShouldSerializetime()
        {
            return __pbn__time != null;
        }
        public void Resettime()
        {
            __pbn__time = null;
        }
        private uint? __pbn__time;

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"star", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint star
        {
            get { return __pbn__star ?? default(uint); }
            set { __pbn__star = value; }
        }
        public bool ShouldSerializestar()
        {
            return __pbn__star != null;
        }
        public void Resetstar()
        {
            __pbn__star = null;
        }
        private uint? __pbn__star;

        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"vip", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint vip
        {
            get { return __pbn__vip ?? default(uint); }
            set { __pbn__vip = value; }
        }
        public bool ShouldSerializevip()
        {
            return __pbn__vip != null;
        }
        public void Resetvip()
        {
            __pbn__vip = null;
        }
        private uint? __pbn__vip;

        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"friSrc", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint friSrc
        {
            get { return __pbn__friSrc ?? default(uint); }
            set { __pbn__friSrc = value; }
        }
        public bool ShouldSerializefriSrc()
        {
            return __pbn__friSrc != null;
        }
        public void ResetfriSrc()
        {
            __pbn__friSrc = null;
        }
        private uint? __pbn__friSrc;

        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"curPic", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint curPic
        {
            get { return __pbn__curPic ?? default(uint); }
            set { __pbn__curPic = value; }
        }
        public bool ShouldSerializecurPic()
        {
            return __pbn__curPic != null;
        }
        public void ResetcurPic()
        {
            __pbn__curPic = null;
        }
        private uint? __pbn__curPic;

        /// <summary>
        /// Follows the same string rule as name: null reads as "" and is not written, while an
        /// explicit "" is written under tag 9.
        /// </summary>
        [global::System.ComponentModel.DefaultValue("")]
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"fbPic", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string fbPic
        {
            get { return __pbn__fbPic ?? ""; }
            set { __pbn__fbPic = value; }
        }
        public bool ShouldSerializefbPic()
        {
            return __pbn__fbPic != null;
        }
        public void ResetfbPic()
        {
            __pbn__fbPic = null;
        }
        private string __pbn__fbPic;

        /// <summary>
        /// Tag 10 uses the same unsigned pattern. A uid of 0 is written if it was assigned and
        /// skipped if it was never set or was reset.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"uid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint uid
        {
            get { return __pbn__uid ?? default(uint); }
            set { __pbn__uid = value; }
        }
        public bool ShouldSerializeuid()
        {
            return __pbn__uid != null;
        }
        public void Resetuid()
        {
            __pbn__uid = null;
        }
        private uint? __pbn__uid;

        /// <summary>
        /// Tag 11 follows the same string rule as name and fbPic.
        /// </summary>
        [global::System.ComponentModel.DefaultValue("")]
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"tName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string tName
        {
            get { return __pbn__tName ?? ""; }
            set { __pbn__tName = value; }
        }
        public bool ShouldSerializetName()
        {
            return __pbn__tName != null;
        }
        public void ResettName()
        {
            __pbn__tName = null;
        }
        private string __pbn__tName;

        /// <summary>
        /// From tag 12 onwards several members are signed int with TwosComplement. A negative value
        /// such as -1 is therefore written as a ten-byte varint, not a short zigzag value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int id
        {
            get { return __pbn__id ?? default(int); }
            set { __pbn__id = value; }
        }
        public bool ShouldSerializeid()
        {
            return __pbn__id != null;
        }
        public void Resetid()
        {
            __pbn__id = null;
        }
        private int? __pbn__id;

        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int status
        {
            get { return __pbn__status ?? default(int); }
            set { __pbn__status = value; }
        }
        public bool ShouldSerializestatus()
        {
            return __pbn__status != null;
        }
        public void Resetstatus()
        {
            __pbn__status = null;
        }
        private int? __pbn__status;

        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"isReward", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int isReward
        {
            get { return __pbn__isReward ?? default(int); }
            set { __pbn__isReward = value; }
        }
        public bool ShouldSerializeisReward()
        {
            return __pbn__isReward != null;
        }
        public void ResetisReward()
        {
            __pbn__isReward = null;
        }
        private int? __pbn__isReward;

        /// <summary>
        /// Repeated tag 15 has no ShouldSerialize or Reset pair. An empty list writes nothing, and
        /// each element is written as its own length-delimited MessageCenterMessageItemSubMessage.
        /// </summary>
        [global::ProtoBuf.ProtoMember(15, Name=@"subMessageList")]
        public List<MessageCenterMessageItemSubMessage> subMessageList { get; private set; }

        /// <summary>
        /// Unlike the other optional members, the getter hands back the stored array itself and
        /// returns null when unset, not an empty array, so callers must check for null. Changing
        /// the returned array's contents changes this object. A non-null empty array still counts
        /// as present and is written as a zero-length tag 16.
        /// </summary>
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name = @"specData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public byte[] specData
        {
          get { return __pbn__specData; }
          set { __pbn__specData = value; }
        }
        public bool ShouldSerializespecData()
        {
            return __pbn__specData != null;
        }
        public void ResetspecData()
        {
            __pbn__specData = null;
        }
        private byte[] __pbn__specData;

        /// <summary>
        /// Tags 17 to 20 are signed varints with the same rule: null means unset, and each reads 0
        /// when absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"showTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int showTime
        {
            get { return __pbn__showTime ?? default(int); }
            set { __pbn__showTime = value; }
        }
        public bool ShouldSerializeshowTime()
        {
            return __pbn__showTime != null;
        }
        public void ResetshowTime()
        {
            __pbn__showTime = null;
        }
        private int? __pbn__showTime;

        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"subType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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

        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"expire", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int expire
        {
            get { return __pbn__expire ?? default(int); }
            set { __pbn__expire = value; }
        }
        public bool ShouldSerializeexpire()
        {
            return __pbn__expire != null;
        }
        public void Resetexpire()
        {
            __pbn__expire = null;
        }
        private int? __pbn__expire;

        [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"expireSrv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int expireSrv
        {
            get { return __pbn__expireSrv ?? default(int); }
            set { __pbn__expireSrv = value; }
        }
        public bool ShouldSerializeexpireSrv()
        {
            return __pbn__expireSrv != null;
        }
        public void ResetexpireSrv()
        {
            __pbn__expireSrv = null;
        }
        private int? __pbn__expireSrv;

        /// <summary>
        /// protobuf-net calls this explicit interface member to store or fetch unknown fields. With
        /// createIfMissing true, it allocates the holder in __pbn__extensionData on first use.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
