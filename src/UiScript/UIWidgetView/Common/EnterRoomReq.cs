/*
 * Protobuf-net messages for entering a room. The request carries a room id string as field 1 and a
 * room type as field 2, and the reply carries a room id. Each field keeps a nullable backing
 * value, so an unset field reads as "" or ROOM_TYPE_INIT but is left out when serialized. The
 * ShouldSerialize and Reset pairs report and clear that set state, and IExtensible keeps fields
 * this class doesn't declare.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class EnterRoomReq : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private string __pbn__RID;
		private ROOM_TYPE? __pbn__RType = default(ROOM_TYPE?);

		[global::ProtoBuf.ProtoMember(1)]
		public string RID {
			get { return __pbn__RID ?? ""; }
			set { __pbn__RID = value; }
		}
		public bool ShouldSerializeRID() { return __pbn__RID != null; }
		public void ResetRID() { __pbn__RID = null; }

		[global::ProtoBuf.ProtoMember(2), global::System.ComponentModel.DefaultValue(ROOM_TYPE.ROOM_TYPE_INIT)]
		public global::pb.ROOM_TYPE RType {
			// Setting ROOM_TYPE_INIT on purpose still marks the field as set, so it is written
			// even though it equals the default.
			get { return __pbn__RType ?? ROOM_TYPE.ROOM_TYPE_INIT; }
			set { __pbn__RType = value; }
		}
		public bool ShouldSerializeRType() { return __pbn__RType != null; }
		public void ResetRType() { __pbn__RType = default(ROOM_TYPE?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class EnterRoomRsp : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private string __pbn__RID;

		[global::ProtoBuf.ProtoMember(1)]
		public string RID {
			get { return __pbn__RID ?? ""; }
			set { __pbn__RID = value; }
		}
		public bool ShouldSerializeRID() { return __pbn__RID != null; }
		public void ResetRID() { __pbn__RID = null; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
