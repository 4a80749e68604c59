/*
 * Defines a protobuf-net message with optional fields teamID (tag 1), name (tag 2) and timeUsed
 * (tag 3). Each property is backed by a nullable field, so an unset value reads as 0 or an empty
 * string yet is left out when serialized. The ShouldSerialize and Reset methods follow
 * protobuf-net's naming convention for this.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionRankItem : global::ProtoBuf.IExtensible {
		/// <summary>
		/// Holds unknown fields that protobuf-net keeps through IExtensible.
		/// </summary>
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private uint? __pbn__teamID = default(uint?);
		private string __pbn__name;
		private uint? __pbn__timeUsed = default(uint?);

		[global::ProtoBuf.ProtoMember(1)]
		public uint teamID {
			get { return __pbn__teamID ?? default(uint); }
			set { __pbn__teamID = value; }
		}
		public bool ShouldSerializeteamID() { return __pbn__teamID != null; }
		public void ResetteamID() { __pbn__teamID = default(uint?); }

		[global::ProtoBuf.ProtoMember(2)]
		public string name {
			get { return __pbn__name ?? ""; }
			set { __pbn__name = value; }
		}
		public bool ShouldSerializename() { return __pbn__name != null; }
		public void Resetname() { __pbn__name = null; }

		[global::ProtoBuf.ProtoMember(3)]
		public uint timeUsed {
			get { return __pbn__timeUsed ?? default(uint); }
			set { __pbn__timeUsed = value; }
		}
		public bool ShouldSerializetimeUsed() { return __pbn__timeUsed != null; }
		public void ResettimeUsed() { __pbn__timeUsed = default(uint?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
