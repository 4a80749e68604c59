/*
 * Holds a ret code, an actType from UnionCompetitionFSyncActionType and a captainCommand, at tags
 * 1 to 3. Each field has its own nullable backing value. The enum getters fall back to
 * FrameActionTypeNone and CaptainCommandNone, matching their DefaultValue attributes, and ret
 * falls back to 0. ShouldSerialize and Reset read and clear presence for each field independently.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionMemberOperationRsp : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private int? __pbn__ret = default(int?);
		private UnionCompetitionFSyncActionType? __pbn__actType = default(UnionCompetitionFSyncActionType?);
		private EnumUnionCompetitionCaptainCommand? __pbn__captainCommand = default(EnumUnionCompetitionCaptainCommand?);

		/// <summary>
		/// ret is a signed int encoded as a two's-complement varint, so any negative value takes
		/// ten bytes on the wire.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1)]
		public int ret {
			get { return __pbn__ret ?? default(int); }
			set { __pbn__ret = value; }
		}
		public bool ShouldSerializeret() { return __pbn__ret != null; }
		public void Resetret() { __pbn__ret = default(int?); }

		/// <summary>
		/// Unlike the plain uint actType of FSyncAction, this actType is typed, so the getter
		/// yields a UnionCompetitionFSyncActionType member.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2), global::System.ComponentModel.DefaultValue(UnionCompetitionFSyncActionType.FrameActionTypeNone)]
		public global::pb.UnionCompetitionFSyncActionType actType {
			get { return __pbn__actType ?? UnionCompetitionFSyncActionType.FrameActionTypeNone; }
			set { __pbn__actType = value; }
		}
		public bool ShouldSerializeactType() { return __pbn__actType != null; }
		public void ResetactType() { __pbn__actType = default(UnionCompetitionFSyncActionType?); }

		[global::ProtoBuf.ProtoMember(3), global::System.ComponentModel.DefaultValue(EnumUnionCompetitionCaptainCommand.CaptainCommandNone)]
		public global::pb.EnumUnionCompetitionCaptainCommand captainCommand {
			get { return __pbn__captainCommand ?? EnumUnionCompetitionCaptainCommand.CaptainCommandNone; }
			set { __pbn__captainCommand = value; }
		}
		/// <summary>
		/// Returns true only after captainCommand has been assigned, even if the assigned value is
		/// CaptainCommandNone.
		/// </summary>
		public bool ShouldSerializecaptainCommand() { return __pbn__captainCommand != null; }
		public void ResetcaptainCommand() { __pbn__captainCommand = default(EnumUnionCompetitionCaptainCommand?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
