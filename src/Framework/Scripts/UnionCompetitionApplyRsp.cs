namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionApplyRsp : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private int? __pbn__ret = default(int?);

		[global::ProtoBuf.ProtoMember(1)]
		public int ret {
			get { return __pbn__ret ?? default(int); }
			set { __pbn__ret = value; }
		}
		public bool ShouldSerializeret() { return __pbn__ret != null; }
		public void Resetret() { __pbn__ret = default(int?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
