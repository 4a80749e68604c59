/*
 * Pairs a uid with an EnumUnionCompetitionMemberOperationResult value. Both fields are optional:
 * when absent, uid reads as 0 and result reads as MemberOperationResultNone, and the
 * ShouldSerialize methods report whether each was assigned.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionMemberOperationResult : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private uint? __pbn__uid = default(uint?);
		private EnumUnionCompetitionMemberOperationResult? __pbn__result = default(EnumUnionCompetitionMemberOperationResult?);

		/// <summary>
		/// An unset uid reads as 0, so code that matches entries by uid should check
		/// ShouldSerializeuid when 0 could also be a real value.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1)]
		public uint uid {
			get { return __pbn__uid ?? default(uint); }
			set { __pbn__uid = value; }
		}
		public bool ShouldSerializeuid() { return __pbn__uid != null; }
		public void Resetuid() { __pbn__uid = default(uint?); }

		/// <summary>
		/// The fallback in the getter and the DefaultValue attribute both name
		/// MemberOperationResultNone, so keep them identical.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2), global::System.ComponentModel.DefaultValue(EnumUnionCompetitionMemberOperationResult.MemberOperationResultNone)]
		public global::pb.EnumUnionCompetitionMemberOperationResult result {
			get { return __pbn__result ?? EnumUnionCompetitionMemberOperationResult.MemberOperationResultNone; }
			set { __pbn__result = value; }
		}
		public bool ShouldSerializeresult() { return __pbn__result != null; }
		public void Resetresult() { __pbn__result = default(EnumUnionCompetitionMemberOperationResult?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
