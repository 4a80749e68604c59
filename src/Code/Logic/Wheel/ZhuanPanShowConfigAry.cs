namespace pb {
	using System.Collections.Generic;
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class ZhuanPanShowConfigAry : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;

		public ZhuanPanShowConfigAry() {
			ary = new System.Collections.Generic.List<ZhuanPanShowConfig>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public List<ZhuanPanShowConfig> ary { get; private set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class ZhuanPanShowConfig : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private uint? __pbn__planetId = default(uint?);

		public ZhuanPanShowConfig() {
			rand = new System.Collections.Generic.List<ZhuanPanShowItem>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public uint planetId {
			get { return __pbn__planetId ?? default(uint); }
			set { __pbn__planetId = value; }
		}
		public bool ShouldSerializeplanetId() { return __pbn__planetId != null; }
		public void ResetplanetId() { __pbn__planetId = default(uint?); }

		[global::ProtoBuf.ProtoMember(2)]
		public List<ZhuanPanShowItem> rand { get; private set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class ZhuanPanShowItem : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private string __pbn__key;
		private long? __pbn__value = default(long?);

		[global::ProtoBuf.ProtoMember(1)]
		public string key {
			get { return __pbn__key ?? ""; }
			set { __pbn__key = value; }
		}
		public bool ShouldSerializekey() { return __pbn__key != null; }
		public void Resetkey() { __pbn__key = null; }

		[global::ProtoBuf.ProtoMember(2)]
		public long value {
			get { return __pbn__value ?? default(long); }
			set { __pbn__value = value; }
		}
		public bool ShouldSerializevalue() { return __pbn__value != null; }
		public void Resetvalue() { __pbn__value = default(long?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
