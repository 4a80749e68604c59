/*
 * Defines protobuf-net contracts for a relationship reply: a result code, a wordID and a repeated
 * list of people, each with a relation type, a picture string, a pointer and a name. Each optional
 * scalar or string is stored in a nullable backing field so that presence is tracked. The getter
 * returns 0 or an empty string when the field is unset, ShouldSerializeX tells protobuf-net to
 * write the field only once it has been set, and ResetX returns it to unset. Fields the contract
 * does not declare are kept in the extension object.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace pb
{
    [global::ProtoBuf.ProtoContract()]
    public class UserRelationShipRsp : IExtensible
    {
        private IExtension __pbn__extensionData;

        public UserRelationShipRsp()
        {
            // The list starts empty, so personList is not null after construction; its setter is
            // private, so callers add to it rather than replace it.
            this.personList = new List<UserRelationShipPerson>();
        }

        /// <summary>
        /// Encoded as a plain varint, so a negative value takes ten bytes on the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"ret", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int ret
        {
            // An unset ret reads as 0, the same as an explicit 0; only ShouldSerializeret tells
            // them apart.
            get { return __pbn__ret ?? default(int); }
            set { __pbn__ret = value; }
        }
        public bool ShouldSerializeret() { return __pbn__ret != null; }
        public void Resetret() { __pbn__ret = null; }
        private int? __pbn__ret;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"wordID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int wordID
        {
            get { return __pbn__wordID ?? default(int); }
            set { __pbn__wordID = value; }
        }
        public bool ShouldSerializewordID() { return __pbn__wordID != null; }
        public void ResetwordID() { __pbn__wordID = null; }
        private int? __pbn__wordID;

        /// <summary>
        /// Repeated field with no presence flag; an empty list writes nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"personList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<UserRelationShipPerson> personList { get; private set; }

        /// <summary>
        /// Stores undeclared fields met while decoding; the store is created only when
        /// createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }
    }

    [global::ProtoBuf.ProtoContract()]
    public class UserRelationShipPerson : IExtensible
    {
        private IExtension __pbn__extensionData;

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"relationType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int relationType
        {
            get { return __pbn__relationType ?? default(int); }
            set { __pbn__relationType = value; }
        }
        public bool ShouldSerializerelationType() { return __pbn__relationType != null; }
        public void ResetrelationType() { __pbn__relationType = null; }
        private int? __pbn__relationType;

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"fbPic", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string fbPic
        {
            // An unset fbPic reads as an empty string, not null.
            get { return __pbn__fbPic ?? ""; }
            set { __pbn__fbPic = value; }
        }
        public bool ShouldSerializefbPic() { return __pbn__fbPic != null; }
        public void ResetfbPic() { __pbn__fbPic = null; }
        private string __pbn__fbPic;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"pointer", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int pointer
        {
            get { return __pbn__pointer ?? default(int); }
            set { __pbn__pointer = value; }
        }
        public bool ShouldSerializepointer() { return __pbn__pointer != null; }
        public void Resetpointer() { __pbn__pointer = null; }
        private int? __pbn__pointer;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string name
        {
            get { return __pbn__name ?? ""; }
            set { __pbn__name = value; }
        }
        public bool ShouldSerializename() { return __pbn__name != null; }
        public void Resetname() { __pbn__name = null; }
        private string __pbn__name;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }
    }
}
