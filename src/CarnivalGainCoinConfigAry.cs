/*
 * protobuf-net message types: CarnivalGainCoinConfigAry wraps a list of CarnivalGainCoinConfig,
 * each with a launcher number and a list of GainCoinLauncherItem time and frequency pairs. Scalars
 * live in nullable backing fields so unset differs from zero: getters read unset as 0,
 * ShouldSerialize methods report whether a value was set, and Reset methods clear it. List
 * properties are created in constructors and have private setters, so callers add items instead of
 * replacing the list. Unknown fields are kept in an extension object reached through IExtensible.
 */
namespace pb {
	using System.Collections.Generic;
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class CarnivalGainCoinConfigAry : global::ProtoBuf.IExtensible {
		/// <summary>
		/// Created on demand by Extensible.GetExtensionObject when createIfMissing is true; holds
		/// fields not declared in the contract.
		/// </summary>
		private global::ProtoBuf.IExtension __pbn__extensionData;

		public CarnivalGainCoinConfigAry() {
			ary = new System.Collections.Generic.List<CarnivalGainCoinConfig>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public List<CarnivalGainCoinConfig> ary { get; private set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class CarnivalGainCoinConfig : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private int? __pbn__launcher = default(int?);

		public CarnivalGainCoinConfig() {
			freInfo = new System.Collections.Generic.List<GainCoinLauncherItem>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public int launcher {
			// An unset launcher and an explicit 0 both read as 0; only ShouldSerializelauncher
			// tells them apart.
			get { return __pbn__launcher ?? default(int); }
			set { __pbn__launcher = value; }
		}
		/// <summary>
		/// protobuf-net finds this by name and writes field 1 only when it returns true, so a
		/// launcher set to 0 is still sent.
		/// </summary>
		public bool ShouldSerializelauncher() { return __pbn__launcher != null; }
		public void Resetlauncher() { __pbn__launcher = default(int?); }

		[global::ProtoBuf.ProtoMember(2)]
		public List<GainCoinLauncherItem> freInfo { get; private set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class GainCoinLauncherItem : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private int? __pbn__time = default(int?);
		private int? __pbn__frequency = default(int?);

		[global::ProtoBuf.ProtoMember(1)]
		public int time {
			get { return __pbn__time ?? default(int); }
			set { __pbn__time = value; }
		}
		public bool ShouldSerializetime() { return __pbn__time != null; }
		public void Resettime() { __pbn__time = default(int?); }

		[global::ProtoBuf.ProtoMember(2)]
		public int frequency {
			get { return __pbn__frequency ?? default(int); }
			set { __pbn__frequency = value; }
		}
		public bool ShouldSerializefrequency() { return __pbn__frequency != null; }
		public void Resetfrequency() { __pbn__frequency = default(int?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
