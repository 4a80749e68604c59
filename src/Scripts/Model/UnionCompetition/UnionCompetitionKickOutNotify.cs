/*
 * Protobuf message carrying one optional kick-out reason for a union competition.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionKickOutNotify : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		/// <summary>
		/// Null means the reason was never set. The getter then returns KickOutUnkown, and
		/// ShouldSerializereason tells protobuf-net to leave the field out.
		/// </summary>
		private EnumUnionCompetitionKickOutReason? __pbn__reason = default(EnumUnionCompetitionKickOutReason?);

		[global::ProtoBuf.ProtoMember(1), global::System.ComponentModel.DefaultValue(EnumUnionCompetitionKickOutReason.KickOutUnkown)]
		public global::pb.EnumUnionCompetitionKickOutReason reason {
			get { return __pbn__reason ?? EnumUnionCompetitionKickOutReason.KickOutUnkown; }
			set { __pbn__reason = value; }
		}
		public bool ShouldSerializereason() { return __pbn__reason != null; }
		/// <summary>
		/// Resetting returns the field to unset, not to a stored default.
		/// </summary>
		public void Resetreason() { __pbn__reason = default(EnumUnionCompetitionKickOutReason?); }

		#region IExtensible
		/// <summary>
		/// Holds fields not defined in this contract, so they survive being read and written again.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
