/*
 * Defines frame-sync messages. FSyncFrame groups FSyncAction entries under frameIndex and
 * impFrameIndex. FSyncFrameNotify carries a list of such frames along with maxFrameIndex and
 * maxImpFrameIndex. FSyncResendFrameReq lists FSyncFrameSegment start/end pairs, and
 * FSyncResendFrameRsp returns a ret code. Scalar fields track presence separately from their
 * value, while each list is created empty in its constructor and has a private setter. None of
 * these types checks that indices are ordered or that a segment's start is not above its end; the
 * code that fills them decides that.
 */
namespace pb {
	using System.Collections.Generic;
	using global::ProtoBuf;

	[global::ProtoBuf.ProtoContract()]
	public class FSyncFrame : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private uint? __pbn__frameIndex = default(uint?);
		private uint? __pbn__impFrameIndex = default(uint?);

		/// <summary>
		/// Because the list is created here, a new frame starts with a non-null actionList, so
		/// callers can Add to it directly. A frame with no actions has an empty list.
		/// </summary>
		public FSyncFrame() {
			actionList = new System.Collections.Generic.List<FSyncAction>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public uint frameIndex {
			get { return __pbn__frameIndex ?? default(uint); }
			set { __pbn__frameIndex = value; }
		}
		public bool ShouldSerializeframeIndex() { return __pbn__frameIndex != null; }
		public void ResetframeIndex() { __pbn__frameIndex = default(uint?); }

		[global::ProtoBuf.ProtoMember(2)]
		public uint impFrameIndex {
			get { return __pbn__impFrameIndex ?? default(uint); }
			set { __pbn__impFrameIndex = value; }
		}
		public bool ShouldSerializeimpFrameIndex() { return __pbn__impFrameIndex != null; }
		public void ResetimpFrameIndex() { __pbn__impFrameIndex = default(uint?); }

		/// <summary>
		/// This is the repeated field at tag 3. The private setter stops outside code from swapping
		/// the list; entries are changed by mutating it.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3)]
		public List<FSyncAction> actionList { get; private set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class FSyncFrameNotify : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private uint? __pbn__maxFrameIndex = default(uint?);
		private uint? __pbn__maxImpFrameIndex = default(uint?);

		/// <summary>
		/// As in FSyncFrame, frameList starts empty, so a notify carrying no frames still yields a
		/// usable zero-length list.
		/// </summary>
		public FSyncFrameNotify() {
			frameList = new System.Collections.Generic.List<FSyncFrame>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public List<FSyncFrame> frameList { get; private set; }

		/// <summary>
		/// maxFrameIndex and maxImpFrameIndex are separate fields, and nothing here derives them
		/// from frameList. They can disagree with the frames it holds unless the sender keeps them
		/// consistent.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2)]
		public uint maxFrameIndex {
			get { return __pbn__maxFrameIndex ?? default(uint); }
			set { __pbn__maxFrameIndex = value; }
		}
		public bool ShouldSerializemaxFrameIndex() { return __pbn__maxFrameIndex != null; }
		public void ResetmaxFrameIndex() { __pbn__maxFrameIndex = default(uint?); }

		[global::ProtoBuf.ProtoMember(3)]
		public uint maxImpFrameIndex {
			get { return __pbn__maxImpFrameIndex ?? default(uint); }
			set { __pbn__maxImpFrameIndex = value; }
		}
		public bool ShouldSerializemaxImpFrameIndex() { return __pbn__maxImpFrameIndex != null; }
		public void ResetmaxImpFrameIndex() { __pbn__maxImpFrameIndex = default(uint?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	/// <summary>
	/// Both bounds are optional uints, and this type does not say whether end is inclusive. An
	/// unset bound reads as 0, so check ShouldSerializestart or ShouldSerializeend when 0 must be
	/// told apart from missing.
	/// </summary>
	[global::ProtoBuf.ProtoContract()]
	public class FSyncFrameSegment : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
		private uint? __pbn__start = default(uint?);
		private uint? __pbn__end = default(uint?);

		[global::ProtoBuf.ProtoMember(1)]
		public uint start {
			get { return __pbn__start ?? default(uint); }
			set { __pbn__start = value; }
		}
		public bool ShouldSerializestart() { return __pbn__start != null; }
		public void Resetstart() { __pbn__start = default(uint?); }

		[global::ProtoBuf.ProtoMember(2)]
		public uint end {
			get { return __pbn__end ?? default(uint); }
			set { __pbn__end = value; }
		}
		public bool ShouldSerializeend() { return __pbn__end != null; }
		public void Resetend() { __pbn__end = default(uint?); }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	[global::ProtoBuf.ProtoContract()]
	public class FSyncResendFrameReq : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;

		/// <summary>
		/// segmentList starts empty, and a request with no segments writes no tag 1 entries.
		/// </summary>
		public FSyncResendFrameReq() {
			segmentList = new System.Collections.Generic.List<FSyncFrameSegment>();
		}

		[global::ProtoBuf.ProtoMember(1)]
		public List<FSyncFrameSegment> segmentList { get; private set; }

		#region IExtensible
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
			return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		}
		#endregion
	}

	/// <summary>
	/// ret is a signed int, so -1 is written as a ten-byte varint. A ret of 0 may be an explicit 0
	/// or an absent field; ShouldSerializeret tells them apart.
	/// </summary>
	[global::ProtoBuf.ProtoContract()]
	public class FSyncResendFrameRsp : global::ProtoBuf.IExtensible {
		private global::ProtoBuf.IExtension __pbn__extensionData;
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
