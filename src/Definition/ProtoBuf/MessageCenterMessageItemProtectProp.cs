/*
 * Groups two optional unsigned counters, a repeated list of strings and an optional attackerName
 * string into one protobuf contract. Each optional field keeps a nullable backing field, so
 * ShouldSerialize can skip it when unset, and Reset returns it to that state. The names list is
 * created in the constructor and has a private setter, so callers fill the existing list. Unknown
 * tags are kept in the extension holder.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace pb
{
    [global::ProtoBuf.ProtoContract()]
    public class MessageCenterMessageItemProtectProp : IExtensible
    {
        public MessageCenterMessageItemProtectProp()
        {
            // Ensures names is an empty list, never null, on a new object.
            this.names = new List<string>();
        }
        private IExtension __pbn__extensionData;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"subType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint subType
        {
            get { return __pbn__subType ?? default(uint); }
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
        private uint? __pbn__subType;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint count
        {
            // count reads 0 when unset. ShouldSerializecount separates that case from an explicit
            // 0, which is still written as tag 2.
            get { return __pbn__count ?? default(uint); }
            set { __pbn__count = value; }
        }
        public bool ShouldSerializecount()
        {
            return __pbn__count != null;
        }
        public void Resetcount()
        {
            __pbn__count = null;
        }
        private uint? __pbn__count;

        /// <summary>
        /// Repeated tag 3: each string is written as its own entry, and an empty list emits
        /// nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name=@"names")]
        public List<string> names { get; private set; }

        [global::System.ComponentModel.DefaultValue("")]
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"attackerName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string attackerName
        {
            // Never returns null. Assigning null is the same as ResetattackerName, while "" is
            // written as an empty string under tag 4.
            get { return __pbn__attackerName ?? ""; }
            set { __pbn__attackerName = value; }
        }
        public bool ShouldSerializeattackerName()
        {
            return __pbn__attackerName != null;
        }
        public void ResetattackerName()
        {
            __pbn__attackerName = null;
        }
        private string __pbn__attackerName;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
