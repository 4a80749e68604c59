/*
 * Two protobuf-net contracts with explicit wire names: a recommended-action entry made of three
 * strings, and a container listing those entries. Unlike the nullable-backed messages elsewhere,
 * these strings start as string.Empty and have no presence tracking. Both classes are also marked
 * Serializable for ordinary .NET serialization.
 */
using ProtoBuf;
using System.ComponentModel;
using System.Collections.Generic;
using System;

namespace pb
{
	/// <summary>
	/// 推荐界面选项
	/// </summary>
	[ProtoContract(Name = @"CSRecommendAction")]
	[Serializable]
	public class CSRecommendAction : IExtensible
	{
		/// <summary>
		/// 跳转关键字
		/// </summary>
		[ProtoMember(1, IsRequired = false, Name = @"jump", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string jump
		{
			get
			{
				return this._jump;
			}
			set
			{
				this._jump = value;
			}
		}
		/// <summary>
		/// Starting at string.Empty keeps the getter from returning null until someone assigns null
		/// directly. Because the value matches the DefaultValue attribute, protobuf-net can skip
		/// writing it.
		/// </summary>
		private string _jump = string.Empty;

		/// <summary>
		/// 右上角角标时间
		/// </summary>
		[ProtoMember(2, IsRequired = false, Name = @"ctime", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string ctime
		{
			get
			{
				return this._ctime;
			}
			set
			{
				this._ctime = value;
			}
		}
		private string _ctime = string.Empty;

		/// <summary>
		/// 图片地址
		/// </summary>
		[ProtoMember(3, IsRequired = false, Name = @"image", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string image
		{
			get
			{
				return this._image;
			}
			set
			{
				this._image = value;
			}
		}
		private string _image = string.Empty;

		/// <summary>
		/// Storage for unknown wire fields, created lazily by the IExtensible method below.
		/// </summary>
		private IExtension extensionObject;
		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }

	}

	/// <summary>
	/// 推荐显示图列表
	/// </summary>
	[ProtoContract(Name = @"CSRecommendActionList")]
	[Serializable]
	public class CSRecommendActionList : IExtensible
	{
		/// <summary>
		/// 数据列表
		/// </summary>
		[ProtoMember(1, Name = @"list", DataFormat = DataFormat.Default)]
		public List<CSRecommendAction> list
		{
			get
			{
				return this._list;
			}
		}
		/// <summary>
		/// The list is readonly and the property has no setter, so the same instance is kept for
		/// the object's lifetime; deserialization and callers both add to it in place.
		/// </summary>
		private readonly List<CSRecommendAction> _list = new List<CSRecommendAction>();

		private IExtension extensionObject;
		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return global::ProtoBuf.Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }

	}

}
