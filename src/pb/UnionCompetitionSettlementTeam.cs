/*
 * Holds a nested UnionCompetitionTeamBaseInfo at tag 1 plus four optional uint fields: timeUsed,
 * roomRank, worldRank and promoted. The uint fields read as 0 when absent and track presence
 * through their ShouldSerialize and Reset methods. baseInfo is a plain property that stays null
 * unless it is set or received, so callers must null-check it before use.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionSettlementTeam : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private uint? __pbn__timeUsed = default(uint?);
		private uint? __pbn__roomRank = default(uint?);
		private uint? __pbn__worldRank = default(uint?);
		private uint? __pbn__promoted = default(uint?);

		[global::ProtoBuf.ProtoMember(1)]
		public global::pb.UnionCompetitionTeamBaseInfo baseInfo { get; set; }

		[global::ProtoBuf.ProtoMember(2)]
		public uint timeUsed {
			get { return __pbn__timeUsed ?? default(uint); }
			set { __pbn__timeUsed = value; }
		}
		public bool ShouldSerializetimeUsed() { return __pbn__timeUsed != null; }
		public void ResettimeUsed() { __pbn__timeUsed = default(uint?); }

		/// <summary>
		/// An unset rank reads as 0. If 0 can also be a real rank, use ShouldSerializeroomRank or
		/// ShouldSerializeworldRank to tell the cases apart.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3)]
		public uint roomRank {
			get { return __pbn__roomRank ?? default(uint); }
			set { __pbn__roomRank = value; }
		}
		public bool ShouldSerializeroomRank() { return __pbn__roomRank != null; }
		public void ResetroomRank() { __pbn__roomRank = default(uint?); }

		[global::ProtoBuf.ProtoMember(4)]
		public uint worldRank {
			get { return __pbn__worldRank ?? default(uint); }
			set { __pbn__worldRank = value; }
		}
		public bool ShouldSerializeworldRank() { return __pbn__worldRank != null; }
		public void ResetworldRank() { __pbn__worldRank = default(uint?); }

		/// <summary>
		/// promoted is a uint, not a bool, so any number is stored unchanged; do not assume it is
		/// limited to 0 or 1.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5)]
		public uint promoted {
			get { return __pbn__promoted ?? default(uint); }
			set { __pbn__promoted = value; }
		}
		public bool ShouldSerializepromoted() { return __pbn__promoted != null; }
		public void Resetpromoted() { __pbn__promoted = default(uint?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
