/*
 * Protobuf request and response for reaching the finish line in a union competition. The request
 * carries a team id and a frame index, and the response a single integer result. Each field is
 * held as a nullable, so an unset value can be told apart from zero.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionReachFinishLineReq : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		/// <summary>
		/// Reading an unset field yields 0, while ShouldSerializeteamId returns false so
		/// protobuf-net omits it. Assigning 0 explicitly marks the field as set, so it is written.
		/// </summary>
		private uint? __pbn__teamId = default(uint?);
		private uint? __pbn__frameIndex = default(uint?);

		[global::ProtoBuf.ProtoMember(1)]
		public uint teamId {
			get { return __pbn__teamId ?? default(uint); }
			set { __pbn__teamId = value; }
		}
		public bool ShouldSerializeteamId() { return __pbn__teamId != null; }
		/// <summary>
		/// Resetting returns the field to unset rather than to 0.
		/// </summary>
		public void ResetteamId() { __pbn__teamId = default(uint?); }

		[global::ProtoBuf.ProtoMember(2)]
		public uint frameIndex {
			get { return __pbn__frameIndex ?? default(uint); }
			set { __pbn__frameIndex = value; }
		}
		public bool ShouldSerializeframeIndex() { return __pbn__frameIndex != null; }
		public void ResetframeIndex() { __pbn__frameIndex = default(uint?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionReachFinishLineRsp : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		/// <summary>
		/// ret reads 0 both when it is absent and when 0 was sent; only ShouldSerializeret tells
		/// the two apart.
		/// </summary>
		private int? __pbn__ret = default(int?);

		[global::ProtoBuf.ProtoMember(1)]
		public int ret {
			get { return __pbn__ret ?? default(int); }
			set { __pbn__ret = value; }
		}
		public bool ShouldSerializeret() { return __pbn__ret != null; }
		public void Resetret() { __pbn__ret = default(int?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
