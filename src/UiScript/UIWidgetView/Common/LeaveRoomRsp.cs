/*
 * Protobuf-net message with one optional string, RID, at tag 1. A null backing field means unset:
 * RID then reads as an empty string, and ShouldSerializeRID leaves the tag out until it is set;
 * ResetRID clears it again.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class LeaveRoomRsp : global::ProtoBuf.IExtensible {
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
