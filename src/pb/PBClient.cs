/*
 * Defines message contracts that protobuf-net reads from and writes to the protocol buffer wire
 * format, covering building state, island news and login-page file configs, and message-center
 * items. Each scalar field sits in a nullable or possibly-null backing field, so an object can
 * tell a value that was set apart from one that was never set. Getters hide that difference by
 * returning 0 or an empty string. The paired ShouldSerialize methods make the serializer write
 * only fields that were set, and the Reset methods return a field to the unset state. Repeated
 * fields are read-only lists filled in place. Fields this code does not declare are kept through
 * IExtensible so they can be written back out.
 */
namespace pb
{
    /// <summary>
    /// Building state with three optional scalars; an instance with nothing set serializes to an
    /// empty message, yet each getter still returns 0.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class BuildingData : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Created only when the serializer meets a field number this class does not declare, or
        /// when GetExtensionObject is asked to create it; it holds those raw fields so a
        /// decode-then-encode pass writes them back instead of dropping them.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// Null means the field was never set or was cleared by Resetlv; any non-null value, 0
        /// included, counts as present and is written.
        /// </summary>
        private int? __pbn__lv;
        private float? __pbn__hp;
        private int? __pbn__bombLeftSecond;

        /// <summary>
        /// The number in ProtoMember is the field's identity on the wire, so renaming the property
        /// is harmless, but changing the number stops it from matching bytes written by the other
        /// side.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1)]
        public int lv
        {
            // Example: after Resetlv the backing field is null and this returns 0, while after lv
            // = 0 it also returns 0 but ShouldSerializelv is true, so the 0 is sent.
            get { return __pbn__lv ?? default; }
            set { __pbn__lv = value; }
        }
        /// <summary>
        /// protobuf-net calls this before writing lv and skips the field when it returns false,
        /// which is how an unset value stays off the wire.
        /// </summary>
        public bool ShouldSerializelv() => __pbn__lv != null;
        /// <summary>
        /// Puts the field back to unset: the getter goes back to returning 0 and ShouldSerializelv
        /// to false, unlike assigning 0, which stores a present 0.
        /// </summary>
        public void Resetlv() => __pbn__lv = null;

        [global::ProtoBuf.ProtoMember(2)]
        public float hp
        {
            // Reads as 0f when unset; because presence comes from the nullable and not from the
            // value, an explicitly set 0f is still written.
            get { return __pbn__hp ?? default; }
            set { __pbn__hp = value; }
        }
        public bool ShouldSerializehp() => __pbn__hp != null;
        public void Resethp() => __pbn__hp = null;

        [global::ProtoBuf.ProtoMember(3)]
        public int bombLeftSecond
        {
            // Unset reads as 0, so callers that need to tell a real 0 from an absent value must
            // ask ShouldSerializebombLeftSecond instead of testing the number.
            get { return __pbn__bombLeftSecond ?? default; }
            set { __pbn__bombLeftSecond = value; }
        }
        public bool ShouldSerializebombLeftSecond() => __pbn__bombLeftSecond != null;
        public void ResetbombLeftSecond() => __pbn__bombLeftSecond = null;

        /// <summary>
        /// Explicit interface member, reachable only through an IExtensible reference; it passes
        /// the backing field by ref so the helper can create the holder there when createIfMissing
        /// is true, or leave it null otherwise.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
    /// <summary>
    /// One entry in the msg list of IslandNewsConfig, made of three optional strings.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class IslandNewsMsg : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        private string __pbn__lang;
        private string __pbn__desc;
        private string __pbn__image;

        /// <summary>
        /// DefaultValue("") matches what the getter returns for an unset field, so tools that
        /// compare against the default see an unset lang as its default.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1)]
        [global::System.ComponentModel.DefaultValue("")]
        public string lang
        {
            // The getter never returns null. Assigning "" stores a present empty string, which
            // ShouldSerializelang reports as true, so it is written. Assigning null is the same as
            // calling Resetlang.
            get { return __pbn__lang ?? ""; }
            set { __pbn__lang = value; }
        }
        public bool ShouldSerializelang() => __pbn__lang != null;
        public void Resetlang() => __pbn__lang = null;

        [global::ProtoBuf.ProtoMember(2)]
        [global::System.ComponentModel.DefaultValue("")]
        public string desc
        {
            // Same rules as lang: unset reads as "", and only a non-null stored value reaches the
            // wire.
            get { return __pbn__desc ?? ""; }
            set { __pbn__desc = value; }
        }
        public bool ShouldSerializedesc() => __pbn__desc != null;
        public void Resetdesc() => __pbn__desc = null;

        [global::ProtoBuf.ProtoMember(3)]
        [global::System.ComponentModel.DefaultValue("")]
        public string image
        {
            get { return __pbn__image ?? ""; }
            set { __pbn__image = value; }
        }
        public bool ShouldSerializeimage() => __pbn__image != null;
        public void Resetimage() => __pbn__image = null;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
    /// <summary>
    /// An island news entry: string settings, a uint time pair and a nested list of IslandNewsMsg;
    /// the Ary type below carries many of these in one message.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class IslandNewsConfig : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        private string __pbn__version;
        private string __pbn__img;
        private string __pbn__channel;
        private string __pbn__tag;
        private string __pbn__defaultLang;
        private string __pbn__test;
        /// <summary>
        /// Both times use nullable uint, so an unset bound reads as 0 and is left off the wire
        /// rather than sent as 0.
        /// </summary>
        private uint? __pbn__startTime;
        private uint? __pbn__endTime;
        private string __pbn__index;

        [global::ProtoBuf.ProtoMember(1)]
        [global::System.ComponentModel.DefaultValue("")]
        public string version
        {
            get { return __pbn__version ?? ""; }
            set { __pbn__version = value; }
        }
        public bool ShouldSerializeversion() => __pbn__version != null;
        public void Resetversion() => __pbn__version = null;

        [global::ProtoBuf.ProtoMember(2)]
        [global::System.ComponentModel.DefaultValue("")]
        public string img
        {
            get { return __pbn__img ?? ""; }
            set { __pbn__img = value; }
        }
        public bool ShouldSerializeimg() => __pbn__img != null;
        public void Resetimg() => __pbn__img = null;

        [global::ProtoBuf.ProtoMember(3)]
        [global::System.ComponentModel.DefaultValue("")]
        public string channel
        {
            get { return __pbn__channel ?? ""; }
            set { __pbn__channel = value; }
        }
        public bool ShouldSerializechannel() => __pbn__channel != null;
        public void Resetchannel() => __pbn__channel = null;

        /// <summary>
        /// Declared readonly with only a getter, so the reference never changes: the serializer
        /// appends decoded items to this instance, and callers must Clear and Add instead of
        /// assigning a new list.
        /// </summary>
        private readonly global::System.Collections.Generic.List<IslandNewsMsg> _msg = new global::System.Collections.Generic.List<IslandNewsMsg>();
        /// <summary>
        /// Tag 4 sits among the scalar tags; field numbers, not declaration order, decide how the
        /// message is matched on the wire. An empty list writes nothing and decodes back as an
        /// empty list, never null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4)]
        public global::System.Collections.Generic.List<IslandNewsMsg> msg
        {
            // Every read hands back the same list object, so changes made through it belong to
            // this config.
            get { return _msg; }
        }

        [global::ProtoBuf.ProtoMember(5)]
        [global::System.ComponentModel.DefaultValue("")]
        public string tag
        {
            get { return __pbn__tag ?? ""; }
            set { __pbn__tag = value; }
        }
        public bool ShouldSerializetag() => __pbn__tag != null;
        public void Resettag() => __pbn__tag = null;

        [global::ProtoBuf.ProtoMember(6)]
        [global::System.ComponentModel.DefaultValue("")]
        public string defaultLang
        {
            // Stored like the other strings; nothing here checks that defaultLang equals the lang
            // of any entry in msg.
            get { return __pbn__defaultLang ?? ""; }
            set { __pbn__defaultLang = value; }
        }
        public bool ShouldSerializedefaultLang() => __pbn__defaultLang != null;
        public void ResetdefaultLang() => __pbn__defaultLang = null;

        [global::ProtoBuf.ProtoMember(7)]
        [global::System.ComponentModel.DefaultValue("")]
        public string test
        {
            get { return __pbn__test ?? ""; }
            set { __pbn__test = value; }
        }
        public bool ShouldSerializetest() => __pbn__test != null;
        public void Resettest() => __pbn__test = null;

        [global::ProtoBuf.ProtoMember(8)]
        public uint startTime
        {
            // Unset reads as 0; ShouldSerializestartTime is the only way to tell an absent start
            // from a stored 0.
            get { return __pbn__startTime ?? default; }
            set { __pbn__startTime = value; }
        }
        public bool ShouldSerializestartTime() => __pbn__startTime != null;
        public void ResetstartTime() => __pbn__startTime = null;

        [global::ProtoBuf.ProtoMember(9)]
        public uint endTime
        {
            // Neither setter compares the two times, so any pair of values is kept exactly as
            // given.
            get { return __pbn__endTime ?? default; }
            set { __pbn__endTime = value; }
        }
        public bool ShouldSerializeendTime() => __pbn__endTime != null;
        public void ResetendTime() => __pbn__endTime = null;

        [global::ProtoBuf.ProtoMember(10)]
        [global::System.ComponentModel.DefaultValue("")]
        public string index
        {
            // index is a string at tag 10, not a number, so it is stored and compared as text.
            get { return __pbn__index ?? ""; }
            set { __pbn__index = value; }
        }
        public bool ShouldSerializeindex() => __pbn__index != null;
        public void Resetindex() => __pbn__index = null;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
    /// <summary>
    /// Wrapper that carries a list of IslandNewsConfig as one message under tag 1.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class IslandNewsConfigAry : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// Readonly list filled in place during decode; an empty wrapper serializes to zero bytes
        /// and decodes back to an empty list.
        /// </summary>
        private readonly global::System.Collections.Generic.List<IslandNewsConfig> _ary = new global::System.Collections.Generic.List<IslandNewsConfig>();
        [global::ProtoBuf.ProtoMember(1)]
        public global::System.Collections.Generic.List<IslandNewsConfig> ary
        {
            get { return _ary; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
    /// <summary>
    /// A login-page file entry: a uint id plus two optional strings.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class LoginPageFilesConfig : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        private uint? __pbn__id;
        private string __pbn__file;
        private string __pbn__device;

        [global::ProtoBuf.ProtoMember(1)]
        public uint id
        {
            // Unset id reads as 0, so a stored id of 0 and an absent id look the same through this
            // getter.
            get { return __pbn__id ?? default; }
            set { __pbn__id = value; }
        }
        public bool ShouldSerializeid() => __pbn__id != null;
        public void Resetid() => __pbn__id = null;

        [global::ProtoBuf.ProtoMember(2)]
        [global::System.ComponentModel.DefaultValue("")]
        public string file
        {
            get { return __pbn__file ?? ""; }
            set { __pbn__file = value; }
        }
        public bool ShouldSerializefile() => __pbn__file != null;
        public void Resetfile() => __pbn__file = null;

        [global::ProtoBuf.ProtoMember(3)]
        [global::System.ComponentModel.DefaultValue("")]
        public string device
        {
            get { return __pbn__device ?? ""; }
            set { __pbn__device = value; }
        }
        public bool ShouldSerializedevice() => __pbn__device != null;
        public void Resetdevice() => __pbn__device = null;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
    /// <summary>
    /// Wrapper that carries a list of LoginPageFilesConfig under tag 1, handled the same way as
    /// IslandNewsConfigAry.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class LoginPageFilesConfigAry : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// Never reassigned; decoding adds entries to this same instance, so decoding into an
        /// object that already holds items appends to them.
        /// </summary>
        private readonly global::System.Collections.Generic.List<LoginPageFilesConfig> _ary = new global::System.Collections.Generic.List<LoginPageFilesConfig>();
        [global::ProtoBuf.ProtoMember(1)]
        public global::System.Collections.Generic.List<LoginPageFilesConfig> ary
        {
            get { return _ary; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
    /// <summary>
    /// Message-center item with two optional uint counters, each read as 0 when unset.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemWantedFinish : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        private uint? __pbn__attackCount;
        private uint? __pbn__uidCount;

        [global::ProtoBuf.ProtoMember(1)]
        public uint attackCount
        {
            get { return __pbn__attackCount ?? default; }
            set { __pbn__attackCount = value; }
        }
        public bool ShouldSerializeattackCount() => __pbn__attackCount != null;
        public void ResetattackCount() => __pbn__attackCount = null;

        [global::ProtoBuf.ProtoMember(2)]
        public uint uidCount
        {
            get { return __pbn__uidCount ?? default; }
            set { __pbn__uidCount = value; }
        }
        public bool ShouldSerializeuidCount() => __pbn__uidCount != null;
        public void ResetuidCount() => __pbn__uidCount = null;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
    /// <summary>
    /// Message-center item carrying a building id, a repeated uint list and four more optional
    /// scalars.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemAttackCommon : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        private uint? __pbn__buildingId;
        /// <summary>
        /// The list is created with the object and never replaced, so toFriends is never null;
        /// duplicates and order are kept exactly as added or decoded.
        /// </summary>
        private readonly global::System.Collections.Generic.List<uint> _toFriends = new global::System.Collections.Generic.List<uint>();
        /// <summary>
        /// tjType and tj also appear in MessageCenterMessageItemSteal and
        /// MessageCenterMessageItemWantedByOthers, but with different tag numbers in each class, so
        /// their bytes cannot be read as one another's.
        /// </summary>
        private string __pbn__tjType;
        private uint? __pbn__tj;
        private uint? __pbn__attackerWanted;
        private uint? __pbn__attackSrc;

        [global::ProtoBuf.ProtoMember(1)]
        public uint buildingId
        {
            get { return __pbn__buildingId ?? default; }
            set { __pbn__buildingId = value; }
        }
        public bool ShouldSerializebuildingId() => __pbn__buildingId != null;
        public void ResetbuildingId() => __pbn__buildingId = null;

        /// <summary>
        /// Here toFriends is tag 2, while in MessageCenterMessageItemSteal the same-named list is
        /// tag 4.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2)]
        public global::System.Collections.Generic.List<uint> toFriends
        {
            get { return _toFriends; }
        }

        [global::ProtoBuf.ProtoMember(3)]
        [global::System.ComponentModel.DefaultValue("")]
        public string tjType
        {
            get { return __pbn__tjType ?? ""; }
            set { __pbn__tjType = value; }
        }
        public bool ShouldSerializetjType() => __pbn__tjType != null;
        public void ResettjType() => __pbn__tjType = null;

        [global::ProtoBuf.ProtoMember(4)]
        public uint tj
        {
            get { return __pbn__tj ?? default; }
            set { __pbn__tj = value; }
        }
        public bool ShouldSerializetj() => __pbn__tj != null;
        public void Resettj() => __pbn__tj = null;

        [global::ProtoBuf.ProtoMember(5)]
        public uint attackerWanted
        {
            get { return __pbn__attackerWanted ?? default; }
            set { __pbn__attackerWanted = value; }
        }
        public bool ShouldSerializeattackerWanted() => __pbn__attackerWanted != null;
        public void ResetattackerWanted() => __pbn__attackerWanted = null;

        [global::ProtoBuf.ProtoMember(6)]
        public uint attackSrc
        {
            // attackSrc is a plain uint with no set of allowed values checked here; any number is
            // stored and sent.
            get { return __pbn__attackSrc ?? default; }
            set { __pbn__attackSrc = value; }
        }
        public bool ShouldSerializeattackSrc() => __pbn__attackSrc != null;
        public void ResetattackSrc() => __pbn__attackSrc = null;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
    /// <summary>
    /// Message-center item with a long amount, a tjType and tj pair and a repeated uint list.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemSteal : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// Stored as a nullable long, so the full signed 64-bit range fits and an unset amount
        /// reads as 0.
        /// </summary>
        private long? __pbn__stealMoney;
        private readonly global::System.Collections.Generic.List<uint> _toFriends = new global::System.Collections.Generic.List<uint>();
        private string __pbn__tjType;
        private uint? __pbn__tj;

        [global::ProtoBuf.ProtoMember(1)]
        public long stealMoney
        {
            get { return __pbn__stealMoney ?? default; }
            set { __pbn__stealMoney = value; }
        }
        public bool ShouldSerializestealMoney() => __pbn__stealMoney != null;
        public void ResetstealMoney() => __pbn__stealMoney = null;

        [global::ProtoBuf.ProtoMember(2)]
        [global::System.ComponentModel.DefaultValue("")]
        public string tjType
        {
            get { return __pbn__tjType ?? ""; }
            set { __pbn__tjType = value; }
        }
        public bool ShouldSerializetjType() => __pbn__tjType != null;
        public void ResettjType() => __pbn__tjType = null;

        [global::ProtoBuf.ProtoMember(3)]
        public uint tj
        {
            get { return __pbn__tj ?? default; }
            set { __pbn__tj = value; }
        }
        public bool ShouldSerializetj() => __pbn__tj != null;
        public void Resettj() => __pbn__tj = null;

        /// <summary>
        /// The list property comes last in this class and uses tag 4; readers must keep tag 4,
        /// since on the wire only the number counts.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4)]
        public global::System.Collections.Generic.List<uint> toFriends
        {
            get { return _toFriends; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
    /// <summary>
    /// Message-center item made of three optional strings, each read as "" when unset.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemSystemMessage : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        private string __pbn__desc;
        private string __pbn__title;
        private string __pbn__img;

        [global::ProtoBuf.ProtoMember(1)]
        [global::System.ComponentModel.DefaultValue("")]
        public string desc
        {
            get { return __pbn__desc ?? ""; }
            set { __pbn__desc = value; }
        }
        public bool ShouldSerializedesc() => __pbn__desc != null;
        public void Resetdesc() => __pbn__desc = null;

        [global::ProtoBuf.ProtoMember(2)]
        [global::System.ComponentModel.DefaultValue("")]
        public string title
        {
            get { return __pbn__title ?? ""; }
            set { __pbn__title = value; }
        }
        public bool ShouldSerializetitle() => __pbn__title != null;
        public void Resettitle() => __pbn__title = null;

        [global::ProtoBuf.ProtoMember(3)]
        [global::System.ComponentModel.DefaultValue("")]
        public string img
        {
            get { return __pbn__img ?? ""; }
            set { __pbn__img = value; }
        }
        public bool ShouldSerializeimg() => __pbn__img != null;
        public void Resetimg() => __pbn__img = null;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
    /// <summary>
    /// Message-center item holding only the tjType and tj pair, at tags 1 and 2.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemWantedByOthers : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        private string __pbn__tjType;
        private uint? __pbn__tj;

        [global::ProtoBuf.ProtoMember(1)]
        [global::System.ComponentModel.DefaultValue("")]
        public string tjType
        {
            get { return __pbn__tjType ?? ""; }
            set { __pbn__tjType = value; }
        }
        public bool ShouldSerializetjType() => __pbn__tjType != null;
        public void ResettjType() => __pbn__tjType = null;

        [global::ProtoBuf.ProtoMember(2)]
        public uint tj
        {
            get { return __pbn__tj ?? default; }
            set { __pbn__tj = value; }
        }
        public bool ShouldSerializetj() => __pbn__tj != null;
        public void Resettj() => __pbn__tj = null;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
    /// <summary>
    /// Message-center item with a string, a long amount and a uint id; its tags and types match
    /// MessageCenterMessageItemFriendsWanted exactly, so bytes written from one decode cleanly as
    /// the other.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemSomeoneHelpWanted : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        private string __pbn__tName;
        private long? __pbn__money;
        private uint? __pbn__wantUid;

        [global::ProtoBuf.ProtoMember(1)]
        [global::System.ComponentModel.DefaultValue("")]
        public string tName
        {
            get { return __pbn__tName ?? ""; }
            set { __pbn__tName = value; }
        }
        public bool ShouldSerializetName() => __pbn__tName != null;
        public void ResettName() => __pbn__tName = null;

        [global::ProtoBuf.ProtoMember(2)]
        public long money
        {
            // Unset reads as 0L; a stored 0 is still written because presence comes from the
            // nullable, not from the value.
            get { return __pbn__money ?? default; }
            set { __pbn__money = value; }
        }
        public bool ShouldSerializemoney() => __pbn__money != null;
        public void Resetmoney() => __pbn__money = null;

        [global::ProtoBuf.ProtoMember(3)]
        public uint wantUid
        {
            get { return __pbn__wantUid ?? default; }
            set { __pbn__wantUid = value; }
        }
        public bool ShouldSerializewantUid() => __pbn__wantUid != null;
        public void ResetwantUid() => __pbn__wantUid = null;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
    /// <summary>
    /// Same layout as MessageCenterMessageItemSomeoneHelpWanted: tName at 1, money at 2, wantUid at
    /// 3.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemFriendsWanted : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        private string __pbn__tName;
        private long? __pbn__money;
        private uint? __pbn__wantUid;

        [global::ProtoBuf.ProtoMember(1)]
        [global::System.ComponentModel.DefaultValue("")]
        public string tName
        {
            get { return __pbn__tName ?? ""; }
            set { __pbn__tName = value; }
        }
        public bool ShouldSerializetName() => __pbn__tName != null;
        public void ResettName() => __pbn__tName = null;

        [global::ProtoBuf.ProtoMember(2)]
        public long money
        {
            get { return __pbn__money ?? default; }
            set { __pbn__money = value; }
        }
        public bool ShouldSerializemoney() => __pbn__money != null;
        public void Resetmoney() => __pbn__money = null;

        [global::ProtoBuf.ProtoMember(3)]
        public uint wantUid
        {
            get { return __pbn__wantUid ?? default; }
            set { __pbn__wantUid = value; }
        }
        public bool ShouldSerializewantUid() => __pbn__wantUid != null;
        public void ResetwantUid() => __pbn__wantUid = null;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
    /// <summary>
    /// Message-center item with two optional strings and two optional uints.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemUnion : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        private string __pbn__familyName;
        private string __pbn__sign;
        private uint? __pbn__position;
        private uint? __pbn__icon;

        [global::ProtoBuf.ProtoMember(1)]
        [global::System.ComponentModel.DefaultValue("")]
        public string familyName
        {
            get { return __pbn__familyName ?? ""; }
            set { __pbn__familyName = value; }
        }
        public bool ShouldSerializefamilyName() => __pbn__familyName != null;
        public void ResetfamilyName() => __pbn__familyName = null;

        [global::ProtoBuf.ProtoMember(2)]
        [global::System.ComponentModel.DefaultValue("")]
        public string sign
        {
            get { return __pbn__sign ?? ""; }
            set { __pbn__sign = value; }
        }
        public bool ShouldSerializesign() => __pbn__sign != null;
        public void Resetsign() => __pbn__sign = null;

        [global::ProtoBuf.ProtoMember(3)]
        public uint position
        {
            // position and icon are plain uints with no range checks here; an unset value reads as
            // 0.
            get { return __pbn__position ?? default; }
            set { __pbn__position = value; }
        }
        public bool ShouldSerializeposition() => __pbn__position != null;
        public void Resetposition() => __pbn__position = null;

        [global::ProtoBuf.ProtoMember(4)]
        public uint icon
        {
            get { return __pbn__icon ?? default; }
            set { __pbn__icon = value; }
        }
        public bool ShouldSerializeicon() => __pbn__icon != null;
        public void Reseticon() => __pbn__icon = null;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
    /// <summary>
    /// Message-center item whose single field is a list of CommonRewardItem under tag 1.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemSystemReward : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// Readonly list filled in place; an item with no rewards writes nothing and decodes to an
        /// empty list.
        /// </summary>
        private readonly global::System.Collections.Generic.List<CommonRewardItem> _reward = new global::System.Collections.Generic.List<CommonRewardItem>();
        [global::ProtoBuf.ProtoMember(1)]
        public global::System.Collections.Generic.List<CommonRewardItem> reward
        {
            get { return _reward; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
    /// <summary>
    /// Message-center item with a reward list plus title and img strings.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemCanEditReward : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// The reward list uses tag 1, the same number as in MessageCenterMessageItemSystemReward,
        /// so the reward part of the bytes lines up between the two classes.
        /// </summary>
        private readonly global::System.Collections.Generic.List<CommonRewardItem> _reward = new global::System.Collections.Generic.List<CommonRewardItem>();
        [global::ProtoBuf.ProtoMember(1)]
        public global::System.Collections.Generic.List<CommonRewardItem> reward
        {
            get { return _reward; }
        }

        /// <summary>
        /// The fields in this class use tags 1, 3 and 4; the serializer matches on these numbers,
        /// so title must keep 3 and img must keep 4.
        /// </summary>
        private string __pbn__title;
        [global::ProtoBuf.ProtoMember(3)]
        [global::System.ComponentModel.DefaultValue("")]
        public string title
        {
            get { return __pbn__title ?? ""; }
            set { __pbn__title = value; }
        }
        public bool ShouldSerializetitle() => __pbn__title != null;
        public void Resettitle() => __pbn__title = null;

        private string __pbn__img;
        [global::ProtoBuf.ProtoMember(4)]
        [global::System.ComponentModel.DefaultValue("")]
        public string img
        {
            get { return __pbn__img ?? ""; }
            set { __pbn__img = value; }
        }
        public bool ShouldSerializeimg() => __pbn__img != null;
        public void Resetimg() => __pbn__img = null;

        /// <summary>
        /// Extension holder as in the other classes; it also keeps any field sent under a number
        /// this class does not declare, such as 2, so re-encoding writes it back.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
