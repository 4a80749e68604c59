/*
 * protobuf-net message contracts. SpineConfigAry holds a list of SpineConfig entries as field 1.
 * Each SpineConfig holds a list of spine strings as field 1 and an optional friendInterval integer
 * as field 2. Both keep an extension object that protobuf-net uses to carry fields these classes
 * do not declare.
 */
namespace pb {
	using System.Collections.Generic;
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class SpineConfigAry : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;

		public SpineConfigAry() {
			// The list is created here, so ary is never null after construction and deserialized
			// entries are appended to it.
			ary = new System.Collections.Generic.List<SpineConfig>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public List<SpineConfig> ary { get; private set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class SpineConfig : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		/// <summary>
		/// A nullable backing field tells "never set" apart from an explicit 0.
		/// </summary>
		private int? __pbn__friendInterval = default(int?);

		public SpineConfig() {
			spine = new System.Collections.Generic.List<string>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public List<string> spine { get; private set; }

		[global::ProtoBuf.ProtoMember(2)]
		public int friendInterval {
			// Reads as 0 when unset.
			get { return __pbn__friendInterval ?? default(int); }
			set { __pbn__friendInterval = value; }
		}
		/// <summary>
		/// protobuf-net consults ShouldSerialize* methods, so friendInterval is written only after
		/// it has been set, even when the value set was 0.
		/// </summary>
		public bool ShouldSerializefriendInterval() { return __pbn__friendInterval != null; }
		/// <summary>
		/// Returns the field to unset, so it is no longer written.
		/// </summary>
		public void ResetfriendInterval() { __pbn__friendInterval = default(int?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
