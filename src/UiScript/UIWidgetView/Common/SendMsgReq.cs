/*
 * Protobuf-net chat sending pair: SendMsgReq wraps one ChatMsg at tag 1, and SendMsgRsp returns a
 * list of ChatMsg at tag 1, shaped like RecvMsgRsp.
 */
namespace pb {
	using System.Collections.Generic;
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class SendMsgReq : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;

		/// <summary>
		/// This is a plain auto-property with no ShouldSerialize method, so a null Msg is simply
		/// not written.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1)]
		public global::pb.ChatMsg Msg { get; set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class SendMsgRsp : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;

		public SendMsgRsp() {
			// Because the list is made here, reading Msgs right after construction gives zero
			// items rather than null.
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
