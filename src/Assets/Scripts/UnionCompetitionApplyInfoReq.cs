/*
 * Defines protobuf-net contracts for a union-competition apply-info exchange. The request declares
 * no fields of its own. The reply carries a result code, a remaining time, an enterBeforeStandby
 * value, onlineWeek and startTime strings, an unsigned isPromoted value and a nested
 * roundProcessInfo message. Each scalar and string field has a nullable backing field, so an unset
 * value reads as 0 or an empty string while ShouldSerializeX keeps it off the wire and ResetX
 * makes it unset again.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionApplyInfoReq : global::ProtoBuf.IExtensible {
		/// <summary>
		/// Keeps undeclared fields, so they survive a decode followed by a re-encode.
		/// </summary>
		private global::ProtoBuf.IExtension __pbn__extensionData;

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class UnionCompetitionApplyInfoRsp : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		/// <summary>
		/// Every backing field starts as null, which marks it unset until a setter or the decoder
		/// writes it.
		/// </summary>
		private int? __pbn__ret = default(int?);
		private int? __pbn__timeRemain = default(int?);
		private int? __pbn__enterBeforeStandby = default(int?);
		private string __pbn__onlineWeek;
		private string __pbn__startTime;
		private uint? __pbn__isPromoted = default(uint?);

		/// <summary>
		/// A tag with no DataFormat uses the default varint for int, so a negative value takes ten
		/// bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1)]
		public int ret {
			get { return __pbn__ret ?? default(int); }
			set { __pbn__ret = value; }
		}
		public bool ShouldSerializeret() { return __pbn__ret != null; }
		public void Resetret() { __pbn__ret = default(int?); }

		[global::ProtoBuf.ProtoMember(2)]
		public int timeRemain {
			get { return __pbn__timeRemain ?? default(int); }
			set { __pbn__timeRemain = value; }
		}
		public bool ShouldSerializetimeRemain() { return __pbn__timeRemain != null; }
		public void ResettimeRemain() { __pbn__timeRemain = default(int?); }

		[global::ProtoBuf.ProtoMember(3)]
		public int enterBeforeStandby {
			get { return __pbn__enterBeforeStandby ?? default(int); }
			set { __pbn__enterBeforeStandby = value; }
		}
		public bool ShouldSerializeenterBeforeStandby() { return __pbn__enterBeforeStandby != null; }
		public void ResetenterBeforeStandby() { __pbn__enterBeforeStandby = default(int?); }

		[global::ProtoBuf.ProtoMember(4)]
		public string onlineWeek {
			// A null backing string reads as empty, so only ShouldSerializeonlineWeek tells unset
			// apart from an empty string.
			get { return __pbn__onlineWeek ?? ""; }
			set { __pbn__onlineWeek = value; }
		}
		public bool ShouldSerializeonlineWeek() { return __pbn__onlineWeek != null; }
		public void ResetonlineWeek() { __pbn__onlineWeek = null; }

		[global::ProtoBuf.ProtoMember(5)]
		public string startTime {
			get { return __pbn__startTime ?? ""; }
			set { __pbn__startTime = value; }
		}
		public bool ShouldSerializestartTime() { return __pbn__startTime != null; }
		public void ResetstartTime() { __pbn__startTime = null; }

		/// <summary>
		/// Encoded as an unsigned varint; an unset value reads as 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(6)]
		public uint isPromoted {
			get { return __pbn__isPromoted ?? default(uint); }
			set { __pbn__isPromoted = value; }
		}
		public bool ShouldSerializeisPromoted() { return __pbn__isPromoted != null; }
		public void ResetisPromoted() { __pbn__isPromoted = default(uint?); }

		/// <summary>
		/// Plain auto-property with no presence helpers: null means absent and is not written.
		/// </summary>
		[global::ProtoBuf.ProtoMember(7)]
		public global::pb.UnionCompetitionRoundProcessInfo roundProcessInfo { get; set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
