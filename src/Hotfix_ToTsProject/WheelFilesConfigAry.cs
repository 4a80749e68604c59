/*
 * protobuf-net contracts: WheelFilesConfigAry holds repeated field 1 of WheelFilesConfig entries,
 * and each entry has an id, three strings and a wheel type at fields 1 to 5. The optional fields
 * keep nullable backing values with ShouldSerialize and Reset methods, so an unset field is left
 * out when writing while its getter still returns 0 or an empty string. Fields not declared here
 * are kept in an extension object through IExtensible.
 */
namespace pb {
	using System.Collections.Generic;
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class WheelFilesConfigAry : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;

		public WheelFilesConfigAry() {
			// Created in the constructor, so ary is never null after construction and callers add
			// to it.
			ary = new System.Collections.Generic.List<WheelFilesConfig>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public List<WheelFilesConfig> ary { get; private set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			// Extensible stores data for undeclared fields and creates that store only when
			// createIfMissing asks for it.
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class WheelFilesConfig : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		/// <summary>
		/// null means the id was never set, which is different from an id explicitly set to 0.
		/// </summary>
		private uint? __pbn__id = default(uint?);
		private string __pbn__fileName;
		private string __pbn__device;
		private string __pbn__plat;

		[global::ProtoBuf.ProtoMember(1)]
		public uint id {
			get { return __pbn__id ?? default(uint); }
			set { __pbn__id = value; }
		}
		/// <summary>
		/// protobuf-net calls ShouldSerialize plus the member name to decide whether to write that
		/// field.
		/// </summary>
		public bool ShouldSerializeid() { return __pbn__id != null; }
		public void Resetid() { __pbn__id = default(uint?); }

		[global::ProtoBuf.ProtoMember(2)]
		public string fileName {
			get { return __pbn__fileName ?? ""; }
			set { __pbn__fileName = value; }
		}
		public bool ShouldSerializefileName() { return __pbn__fileName != null; }
		public void ResetfileName() { __pbn__fileName = null; }

		[global::ProtoBuf.ProtoMember(3)]
		public string device {
			get { return __pbn__device ?? ""; }
			set { __pbn__device = value; }
		}
		public bool ShouldSerializedevice() { return __pbn__device != null; }
		public void Resetdevice() { __pbn__device = null; }

		[global::ProtoBuf.ProtoMember(4)]
		public string plat {
			get { return __pbn__plat ?? ""; }
			set { __pbn__plat = value; }
		}
		public bool ShouldSerializeplat() { return __pbn__plat != null; }
		public void Resetplat() { __pbn__plat = null; }

		/// <summary>
		/// wheelType has no nullable backing, so an unset value cannot be told apart from 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5)]
		public uint wheelType { get; set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
