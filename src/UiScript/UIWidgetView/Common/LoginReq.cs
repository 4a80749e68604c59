/*
 * Protobuf-net login messages: LoginReq carries two optional strings, UID at tag 1 and Key at tag
 * 2, and LoginRsp returns a PacketHead at tag 1.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class LoginReq : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private string __pbn__UID;
		private string __pbn__Key;

		[global::ProtoBuf.ProtoMember(1)]
		public string UID {
			get { return __pbn__UID ?? ""; }
			set { __pbn__UID = value; }
		}
		/// <summary>
		/// Setting UID to an empty string still marks it present, so the empty value is written;
		/// only null, from never setting it or from ResetUID, omits tag 1, while the getter reads
		/// an empty string either way.
		/// </summary>
		public bool ShouldSerializeUID() { return __pbn__UID != null; }
		public void ResetUID() { __pbn__UID = null; }

		[global::ProtoBuf.ProtoMember(2)]
		public string Key {
			get { return __pbn__Key ?? ""; }
			set { __pbn__Key = value; }
		}
		public bool ShouldSerializeKey() { return __pbn__Key != null; }
		public void ResetKey() { __pbn__Key = null; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class LoginRsp : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;

		/// <summary>
		/// With no ShouldSerialize pair, whether tag 1 is written depends only on Head being
		/// non-null.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1)]
		public global::pb.PacketHead Head { get; set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
