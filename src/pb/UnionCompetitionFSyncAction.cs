/*
 * Holds one action as an actType number plus five uint parameters, at protobuf tags 1 through 6.
 * Every field has a nullable backing value, a getter that returns 0 when the field is unset, a
 * ShouldSerialize method reporting whether a value was assigned, and a Reset method that returns
 * the field to unset. Unknown fields read from the wire are kept in the extension object.
 */
namespace pb {
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class FSyncAction : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		/// <summary>
		/// actType is a plain uint here, not an enum, so any number is stored as given.
		/// </summary>
		private uint? __pbn__actType = default(uint?);
		private uint? __pbn__param1 = default(uint?);
		private uint? __pbn__param2 = default(uint?);
		private uint? __pbn__param3 = default(uint?);
		private uint? __pbn__param4 = default(uint?);
		private uint? __pbn__param5 = default(uint?);

		/// <summary>
		/// On a new instance actType reads 0 and ShouldSerializeactType is false; assigning 0 makes
		/// it true. Only the nullable field, not the value, records presence.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1)]
		public uint actType {
			get { return __pbn__actType ?? default(uint); }
			set { __pbn__actType = value; }
		}
		public bool ShouldSerializeactType() { return __pbn__actType != null; }
		public void ResetactType() { __pbn__actType = default(uint?); }

		/// <summary>
		/// param1 through param5 follow the same pattern. Their uint values go on the wire as
		/// varints, so 127 fits in one byte and 300 needs two.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2)]
		public uint param1 {
			get { return __pbn__param1 ?? default(uint); }
			set { __pbn__param1 = value; }
		}
		public bool ShouldSerializeparam1() { return __pbn__param1 != null; }
		public void Resetparam1() { __pbn__param1 = default(uint?); }

		[global::ProtoBuf.ProtoMember(3)]
		public uint param2 {
			get { return __pbn__param2 ?? default(uint); }
			set { __pbn__param2 = value; }
		}
		public bool ShouldSerializeparam2() { return __pbn__param2 != null; }
		public void Resetparam2() { __pbn__param2 = default(uint?); }

		[global::ProtoBuf.ProtoMember(4)]
		public uint param3 {
			get { return __pbn__param3 ?? default(uint); }
			set { __pbn__param3 = value; }
		}
		public bool ShouldSerializeparam3() { return __pbn__param3 != null; }
		public void Resetparam3() { __pbn__param3 = default(uint?); }

		[global::ProtoBuf.ProtoMember(5)]
		public uint param4 {
			get { return __pbn__param4 ?? default(uint); }
			set { __pbn__param4 = value; }
		}
		public bool ShouldSerializeparam4() { return __pbn__param4 != null; }
		public void Resetparam4() { __pbn__param4 = default(uint?); }

		[global::ProtoBuf.ProtoMember(6)]
		public uint param5 {
			get { return __pbn__param5 ?? default(uint); }
			set { __pbn__param5 = value; }
		}
		public bool ShouldSerializeparam5() { return __pbn__param5 != null; }
		public void Resetparam5() { __pbn__param5 = default(uint?); }

		#region IExtensible
		/// <summary>
		/// Creates storage for unrecognized fields through the ref to __pbn__extensionData, but
		/// only when createIfMissing is true.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
