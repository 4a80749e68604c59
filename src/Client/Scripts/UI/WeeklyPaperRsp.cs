namespace pb {
	using System.Collections.Generic;
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class WeeklyPaperRsp : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private int? __pbn__ret = default(int?);

		public WeeklyPaperRsp() {
			battleList = new System.Collections.Generic.List<WeeklyPaperBattle>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public int ret {
			get { return __pbn__ret ?? default(int); }
			set { __pbn__ret = value; }
		}
		public bool ShouldSerializeret() { return __pbn__ret != null; }
		public void Resetret() { __pbn__ret = default(int?); }

		[global::ProtoBuf.ProtoMember(2)]
		public global::pb.WeeklyPaperTitle weeklyTitle { get; set; }

		[global::ProtoBuf.ProtoMember(3)]
		public List<WeeklyPaperBattle> battleList { get; private set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class WeeklyPaperTitle : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private uint? __pbn__titleID = default(uint?);
		private uint? __pbn__wordID = default(uint?);

		public WeeklyPaperTitle() {
			dataList = new System.Collections.Generic.List<string>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public uint titleID {
			get { return __pbn__titleID ?? default(uint); }
			set { __pbn__titleID = value; }
		}
		public bool ShouldSerializetitleID() { return __pbn__titleID != null; }
		public void ResettitleID() { __pbn__titleID = default(uint?); }

		[global::ProtoBuf.ProtoMember(2)]
		public uint wordID {
			get { return __pbn__wordID ?? default(uint); }
			set { __pbn__wordID = value; }
		}
		public bool ShouldSerializewordID() { return __pbn__wordID != null; }
		public void ResetwordID() { __pbn__wordID = default(uint?); }

		[global::ProtoBuf.ProtoMember(3)]
		public List<string> dataList { get; private set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class WeeklyPaperBattle : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private uint? __pbn__battleType = default(uint?);
		private string __pbn__name;
		private string __pbn__imageURL;

		public WeeklyPaperBattle() {
			dataList = new System.Collections.Generic.List<long>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public uint battleType {
			get { return __pbn__battleType ?? default(uint); }
			set { __pbn__battleType = value; }
		}
		public bool ShouldSerializebattleType() { return __pbn__battleType != null; }
		public void ResetbattleType() { __pbn__battleType = default(uint?); }

		[global::ProtoBuf.ProtoMember(2)]
		public string name {
			get { return __pbn__name ?? ""; }
			set { __pbn__name = value; }
		}
		public bool ShouldSerializename() { return __pbn__name != null; }
		public void Resetname() { __pbn__name = null; }

		[global::ProtoBuf.ProtoMember(3)]
		public string imageURL {
			get { return __pbn__imageURL ?? ""; }
			set { __pbn__imageURL = value; }
		}
		public bool ShouldSerializeimageURL() { return __pbn__imageURL != null; }
		public void ResetimageURL() { __pbn__imageURL = null; }

		[global::ProtoBuf.ProtoMember(4)]
		public List<long> dataList { get; private set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}
}
