/*
 * Protobuf message with an optional server time in milliseconds and one settlement team entry.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionSettlementIncrementalNotify : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		/// <summary>
		/// An unset time reads 0 and is left out on serialization.
		/// </summary>
		private ulong? __pbn__serverMilli = default(ulong?);

		[global::ProtoBuf.ProtoMember(1)]
		public ulong serverMilli {
			get { return __pbn__serverMilli ?? default(ulong); }
			set { __pbn__serverMilli = value; }
		}
		public bool ShouldSerializeserverMilli() { return __pbn__serverMilli != null; }
		public void ResetserverMilli() { __pbn__serverMilli = default(ulong?); }

		/// <summary>
		/// team has no presence flag of its own, so it stays null until it is assigned or read from
		/// the wire.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2)]
		public global::pb.UnionCompetitionSettlementTeam team { get; set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
