/*
 * Carries one member operation from EnumUnionCompetitionMemberOperation at protobuf tag 2. Tag 1
 * is not declared, so a field 1 arriving on the wire goes into the extension data instead of a
 * property.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionMemberOperationReq : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private EnumUnionCompetitionMemberOperation? __pbn__operation = default(EnumUnionCompetitionMemberOperation?);

		/// <summary>
		/// An unset operation reads as MemberOperationNone, the member the DefaultValue attribute
		/// also names. Use ShouldSerializeoperation to tell an unset field from an explicit None.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2), global::System.ComponentModel.DefaultValue(EnumUnionCompetitionMemberOperation.MemberOperationNone)]
		public global::pb.EnumUnionCompetitionMemberOperation operation {
			get { return __pbn__operation ?? EnumUnionCompetitionMemberOperation.MemberOperationNone; }
			set { __pbn__operation = value; }
		}
		public bool ShouldSerializeoperation() { return __pbn__operation != null; }
		public void Resetoperation() { __pbn__operation = default(EnumUnionCompetitionMemberOperation?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
