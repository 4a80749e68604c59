/*
 * Protobuf settlement message holding a server time in milliseconds, a list of team results,
 * reward data and the next competition time.
 */
namespace pb {
	using System.Collections.Generic;
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionSettlementNotify : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private ulong? __pbn__serverMilli = default(ulong?);
		private uint? __pbn__nextCompTime = default(uint?);

		public UnionCompetitionSettlementNotify() {
			// The list is created here and has a private setter, so protobuf-net adds decoded
			// entries to this instance and callers do not get null.
			teamList = new System.Collections.Generic.List<UnionCompetitionSettlementTeam>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public ulong serverMilli {
			get { return __pbn__serverMilli ?? default(ulong); }
			set { __pbn__serverMilli = value; }
		}
		public bool ShouldSerializeserverMilli() { return __pbn__serverMilli != null; }
		public void ResetserverMilli() { __pbn__serverMilli = default(ulong?); }

		[global::ProtoBuf.ProtoMember(2)]
		public List<UnionCompetitionSettlementTeam> teamList { get; private set; }

		/// <summary>
		/// rewardData stays null when absent.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3)]
		public global::pb.CommonRewardData rewardData { get; set; }

		/// <summary>
		/// nextCompTime reads 0 when absent, and ShouldSerializenextCompTime tells that apart from
		/// an explicit 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4)]
		public uint nextCompTime {
			get { return __pbn__nextCompTime ?? default(uint); }
			set { __pbn__nextCompTime = value; }
		}
		public bool ShouldSerializenextCompTime() { return __pbn__nextCompTime != null; }
		public void ResetnextCompTime() { __pbn__nextCompTime = default(uint?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
