/*
 * Protobuf-net message holding a list of ChatMsg at tag 1.
 */
namespace pb {
	using System.Collections.Generic;
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class RecvMsgRsp : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;

		public RecvMsgRsp() {
			// The list starts empty rather than null, and the private setter makes callers add to
			// it instead of replacing it.
			Msgs = new System.Collections.Generic.List<ChatMsg>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public List<ChatMsg> Msgs { get; private set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
