/*
 * Declares two protobuf-net message contracts that have no fields of their own; each keeps only
 * extension data, so fields read from the wire are held rather than lost.
 */
namespace pb {
	[global::ProtoBuf.ProtoContract()]
	public class OnlineReq : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;

		#region IExtensible
		/// <summary>
		/// Hands protobuf-net this message's extension store, creating it on first use when
		/// createIfMissing is true.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class OnlineRsp : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
