/*
 * Defines a round record and a message that wraps it. UnionCompetitionRoundProcessInfo holds a
 * round type, a schedule type, and timeStartAt and timeEndAt as ulong values.
 * UnionCompetitionProcessInfoNotify wraps one such record at tag 1 together with serverMilli at
 * tag 2. The scalar fields keep nullable backing values with ShouldSerialize and Reset methods,
 * while the nested record is a plain property that stays null until it is assigned or read from
 * the wire. Nothing here checks that timeStartAt is not after timeEndAt.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionRoundProcessInfo : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private EnumUnionCompetitionRoundType? __pbn__roundType = default(EnumUnionCompetitionRoundType?);
		private EnumUnionCompetitionRoundScheduleType? __pbn__roundScheduleType = default(EnumUnionCompetitionRoundScheduleType?);
		private ulong? __pbn__timeStartAt = default(ulong?);
		private ulong? __pbn__timeEndAt = default(ulong?);

		/// <summary>
		/// roundType and roundScheduleType read as their None members when unset, matching their
		/// DefaultValue attributes. Presence is only visible through ShouldSerializeroundType and
		/// ShouldSerializeroundScheduleType.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1), global::System.ComponentModel.DefaultValue(EnumUnionCompetitionRoundType.CompetitionRoundTypeNone)]
		public global::pb.EnumUnionCompetitionRoundType roundType {
			get { return __pbn__roundType ?? EnumUnionCompetitionRoundType.CompetitionRoundTypeNone; }
			set { __pbn__roundType = value; }
		}
		public bool ShouldSerializeroundType() { return __pbn__roundType != null; }
		public void ResetroundType() { __pbn__roundType = default(EnumUnionCompetitionRoundType?); }

		[global::ProtoBuf.ProtoMember(2), global::System.ComponentModel.DefaultValue(EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeNone)]
		public global::pb.EnumUnionCompetitionRoundScheduleType roundScheduleType {
			get { return __pbn__roundScheduleType ?? EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeNone; }
			set { __pbn__roundScheduleType = value; }
		}
		public bool ShouldSerializeroundScheduleType() { return __pbn__roundScheduleType != null; }
		public void ResetroundScheduleType() { __pbn__roundScheduleType = default(EnumUnionCompetitionRoundScheduleType?); }

		/// <summary>
		/// Both times are unsigned 64-bit values and read as 0 when absent. This type records no
		/// unit, so compare them with serverMilli only where the two are known to share one.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3)]
		public ulong timeStartAt {
			get { return __pbn__timeStartAt ?? default(ulong); }
			set { __pbn__timeStartAt = value; }
		}
		public bool ShouldSerializetimeStartAt() { return __pbn__timeStartAt != null; }
		public void ResettimeStartAt() { __pbn__timeStartAt = default(ulong?); }

		[global::ProtoBuf.ProtoMember(4)]
		public ulong timeEndAt {
			get { return __pbn__timeEndAt ?? default(ulong); }
			set { __pbn__timeEndAt = value; }
		}
		public bool ShouldSerializetimeEndAt() { return __pbn__timeEndAt != null; }
		public void ResettimeEndAt() { __pbn__timeEndAt = default(ulong?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionProcessInfoNotify : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private ulong? __pbn__serverMilli = default(ulong?);

		/// <summary>
		/// This property has no ShouldSerialize method. A null roundProcessInfo is not written, so
		/// a receiver must null-check it before reading roundType or the times.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1)]
		public global::pb.UnionCompetitionRoundProcessInfo roundProcessInfo { get; set; }

		/// <summary>
		/// serverMilli is independent of the round's times. An unset value reads as 0, and
		/// ShouldSerializeserverMilli distinguishes that from a 0 that was actually sent.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2)]
		public ulong serverMilli {
			get { return __pbn__serverMilli ?? default(ulong); }
			set { __pbn__serverMilli = value; }
		}
		public bool ShouldSerializeserverMilli() { return __pbn__serverMilli != null; }
		public void ResetserverMilli() { __pbn__serverMilli = default(ulong?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
