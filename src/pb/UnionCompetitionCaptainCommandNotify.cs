/*
 * Defines one message with three optional fields: command at tag 1, serverMilli at tag 2 and
 * secondsToResponse at tag 3. Each field stores a nullable value, so the message can tell a field
 * that was never set from one set to zero or None. The getters hide that difference by returning a
 * fallback, and the ShouldSerialize and Reset methods expose and clear it.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionCaptainCommandNotify : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private EnumUnionCompetitionCaptainCommand? __pbn__command = default(EnumUnionCompetitionCaptainCommand?);
		private ulong? __pbn__serverMilli = default(ulong?);
		private uint? __pbn__secondsToResponse = default(uint?);

		/// <summary>
		/// The getter falls back to CaptainCommandNone, the same member the DefaultValue attribute
		/// names, so change both together.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1), global::System.ComponentModel.DefaultValue(EnumUnionCompetitionCaptainCommand.CaptainCommandNone)]
		public global::pb.EnumUnionCompetitionCaptainCommand command {
			get { return __pbn__command ?? EnumUnionCompetitionCaptainCommand.CaptainCommandNone; }
			set { __pbn__command = value; }
		}
		/// <summary>
		/// After command = CaptainCommandNone this returns true, and after Resetcommand it returns
		/// false, although the getter yields CaptainCommandNone in both cases.
		/// </summary>
		public bool ShouldSerializecommand() { return __pbn__command != null; }
		public void Resetcommand() { __pbn__command = default(EnumUnionCompetitionCaptainCommand?); }

		[global::ProtoBuf.ProtoMember(2)]
		public ulong serverMilli {
			get { return __pbn__serverMilli ?? default(ulong); }
			set { __pbn__serverMilli = value; }
		}
		public bool ShouldSerializeserverMilli() { return __pbn__serverMilli != null; }
		public void ResetserverMilli() { __pbn__serverMilli = default(ulong?); }

		[global::ProtoBuf.ProtoMember(3)]
		public uint secondsToResponse {
			get { return __pbn__secondsToResponse ?? default(uint); }
			set { __pbn__secondsToResponse = value; }
		}
		public bool ShouldSerializesecondsToResponse() { return __pbn__secondsToResponse != null; }
		public void ResetsecondsToResponse() { __pbn__secondsToResponse = default(uint?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
