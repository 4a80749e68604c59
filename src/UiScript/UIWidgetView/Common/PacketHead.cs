/*
 * Protobuf-net header with three optional fields: Cmd at tag 1, UID at tag 2 and Code at tag 3.
 * Each keeps a nullable backing field, so an unset field can be told apart from a set zero or
 * empty value.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class PacketHead : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		/// <summary>
		/// Example: Cmd = 0 stores 0, not null, so ShouldSerializeCmd is true and tag 1 is written;
		/// after ResetCmd, Cmd still reads 0 but is omitted.
		/// </summary>
		private int? __pbn__Cmd = default(int?);
		private string __pbn__UID;
		private int? __pbn__Code = default(int?);

		[global::ProtoBuf.ProtoMember(1)]
		public int Cmd {
			get { return __pbn__Cmd ?? default(int); }
			set { __pbn__Cmd = value; }
		}
		public bool ShouldSerializeCmd() { return __pbn__Cmd != null; }
		public void ResetCmd() { __pbn__Cmd = default(int?); }

		[global::ProtoBuf.ProtoMember(2)]
		public string UID {
			get { return __pbn__UID ?? ""; }
			set { __pbn__UID = value; }
		}
		public bool ShouldSerializeUID() { return __pbn__UID != null; }
		public void ResetUID() { __pbn__UID = null; }

		[global::ProtoBuf.ProtoMember(3)]
		public int Code {
			get { return __pbn__Code ?? default(int); }
			set { __pbn__Code = value; }
		}
		public bool ShouldSerializeCode() { return __pbn__Code != null; }
		public void ResetCode() { __pbn__Code = default(int?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
