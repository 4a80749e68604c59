/*
 * protobuf-net message types: CarnivalGainCoinItemConfigAry wraps a list of
 * CarnivalGainCoinItemConfig entries, each with a uint id, a string type and int num, param,
 * speed, scale and rate. Every scalar is backed by a nullable field, or a null string, so an unset
 * value is distinct from 0 or empty: the getter returns the default, ShouldSerialize reports
 * whether it was set and Reset makes it unset again. Extra fields not in the contract go to an
 * extension object through IExtensible.
 */
namespace pb {
	using System.Collections.Generic;
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class CarnivalGainCoinItemConfigAry : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;

		public CarnivalGainCoinItemConfigAry() {
			ary = new System.Collections.Generic.List<CarnivalGainCoinItemConfig>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public List<CarnivalGainCoinItemConfig> ary { get; private set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class CarnivalGainCoinItemConfig : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		/// <summary>
		/// Unsigned, so id never reads negative; unset reads as 0.
		/// </summary>
		private uint? __pbn__id = default(uint?);
		private string __pbn__type;
		private int? __pbn__num = default(int?);
		private int? __pbn__param = default(int?);
		private int? __pbn__speed = default(int?);
		private int? __pbn__scale = default(int?);
		private int? __pbn__rate = default(int?);

		[global::ProtoBuf.ProtoMember(1)]
		public uint id {
			get { return __pbn__id ?? default(uint); }
			set { __pbn__id = value; }
		}
		public bool ShouldSerializeid() { return __pbn__id != null; }
		public void Resetid() { __pbn__id = default(uint?); }

		[global::ProtoBuf.ProtoMember(2)]
		public string type {
			// A null backing string reads as empty, so callers never get null from type.
			get { return __pbn__type ?? ""; }
			set { __pbn__type = value; }
		}
		/// <summary>
		/// Setting type to "" still writes field 2, while setting it to null is the same as calling
		/// Resettype.
		/// </summary>
		public bool ShouldSerializetype() { return __pbn__type != null; }
		public void Resettype() { __pbn__type = null; }

		[global::ProtoBuf.ProtoMember(3)]
		public int num {
			get { return __pbn__num ?? default(int); }
			set { __pbn__num = value; }
		}
		public bool ShouldSerializenum() { return __pbn__num != null; }
		public void Resetnum() { __pbn__num = default(int?); }

		[global::ProtoBuf.ProtoMember(4)]
		public int param {
			get { return __pbn__param ?? default(int); }
			set { __pbn__param = value; }
		}
		public bool ShouldSerializeparam() { return __pbn__param != null; }
		public void Resetparam() { __pbn__param = default(int?); }

		[global::ProtoBuf.ProtoMember(5)]
		public int speed {
			get { return __pbn__speed ?? default(int); }
			set { __pbn__speed = value; }
		}
		public bool ShouldSerializespeed() { return __pbn__speed != null; }
		public void Resetspeed() { __pbn__speed = default(int?); }

		[global::ProtoBuf.ProtoMember(6)]
		public int scale {
			get { return __pbn__scale ?? default(int); }
			set { __pbn__scale = value; }
		}
		public bool ShouldSerializescale() { return __pbn__scale != null; }
		public void Resetscale() { __pbn__scale = default(int?); }

		[global::ProtoBuf.ProtoMember(7)]
		public int rate {
			get { return __pbn__rate ?? default(int); }
			set { __pbn__rate = value; }
		}
		public bool ShouldSerializerate() { return __pbn__rate != null; }
		public void Resetrate() { __pbn__rate = default(int?); }

		#region IExtensible
		/// <summary>
		/// Explicit interface member, so the extension storage stays off the public API of the
		/// message.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
