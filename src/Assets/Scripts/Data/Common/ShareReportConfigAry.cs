/*
 * Defines a list wrapper and the entry type it holds, ShareReportConfig. Each entry has seven
 * optional fields: strings at tags 1, 3 and 6 and unsigned varints at tags 2, 4, 5 and 7. Every
 * field has a nullable backing store, so a value the sender left out reads as "" or 0 but is not
 * written back. The wrapper's list is created in its constructor, so entries read from the wire
 * are appended to a list that is never null.
 */
using System.ComponentModel;
using System.Collections.Generic;
using ProtoBuf;

namespace pb
{
  [global::ProtoBuf.ProtoContract()]
  public class ShareReportConfigAry : IExtensible
  {
    private IExtension __pbn__extensionData;

    /// <summary>
    /// Creating the list here lets deserialization add entries to it despite the private setter.
    /// </summary>
    public ShareReportConfigAry()
    {
      this.ary = new List<ShareReportConfig>();
    }

    [global::ProtoBuf.ProtoMember(1, Name = @"ary", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<ShareReportConfig> ary { get; private set; }

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }

  /// <summary>
  /// Each field below is independent. Nothing here requires a string tag and the unsigned tag that
  /// follows it to be set together, so each one must be checked on its own.
  /// </summary>
  [global::ProtoBuf.ProtoContract()]
  public class ShareReportConfig : IExtensible
  {
    private IExtension __pbn__extensionData;
    /// <summary>
    /// An unset subType and one set to "" both read as ""; ShouldSerializesubType returns true only
    /// for the second.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"subType", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue("")]
    public string subType
    {
      get { return __pbn__subType ?? ""; }
      set { __pbn__subType = value; }
    }
    public bool ShouldSerializesubType() { return __pbn__subType != null; }
    public void ResetsubType() { __pbn__subType = null; }
    private string __pbn__subType;
    /// <summary>
    /// Unsigned value written as a varint. For example 300 takes two bytes, and an unset value
    /// takes none because ShouldSerializesubTypeValue returns false.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"subTypeValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint subTypeValue
    {
      get { return __pbn__subTypeValue ?? default(uint); }
      set { __pbn__subTypeValue = value; }
    }
    public bool ShouldSerializesubTypeValue() { return __pbn__subTypeValue != null; }
    public void ResetsubTypeValue() { __pbn__subTypeValue = null; }
    private uint? __pbn__subTypeValue;
    /// <summary>
    /// Same presence rule as subType. Resettype clears the value so that tag 3 is left out of the
    /// next write.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"type", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue("")]
    public string type
    {
      get { return __pbn__type ?? ""; }
      set { __pbn__type = value; }
    }
    public bool ShouldSerializetype() { return __pbn__type != null; }
    public void Resettype() { __pbn__type = null; }
    private string __pbn__type;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"typeValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint typeValue
    {
      get { return __pbn__typeValue ?? default(uint); }
      set { __pbn__typeValue = value; }
    }
    public bool ShouldSerializetypeValue() { return __pbn__typeValue != null; }
    public void ResettypeValue() { __pbn__typeValue = null; }
    private uint? __pbn__typeValue;
    /// <summary>
    /// A value of 0 that was assigned is still written as tag 5, unlike one that was never set,
    /// because the check is for null and not for zero.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"max", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint max
    {
      get { return __pbn__max ?? default(uint); }
      set { __pbn__max = value; }
    }
    public bool ShouldSerializemax() { return __pbn__max != null; }
    public void Resetmax() { __pbn__max = null; }
    private uint? __pbn__max;
    /// <summary>
    /// String at tag 6; assigning null has the same effect as ResetprivateFunc.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"privateFunc", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue("")]
    public string privateFunc
    {
      get { return __pbn__privateFunc ?? ""; }
      set { __pbn__privateFunc = value; }
    }
    public bool ShouldSerializeprivateFunc() { return __pbn__privateFunc != null; }
    public void ResetprivateFunc() { __pbn__privateFunc = null; }
    private string __pbn__privateFunc;
    /// <summary>
    /// Unsigned value at tag 7; the getter returns 0 whenever the backing field is null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"subOfPart", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint subOfPart
    {
      get { return __pbn__subOfPart ?? default(uint); }
      set { __pbn__subOfPart = value; }
    }
    public bool ShouldSerializesubOfPart() { return __pbn__subOfPart != null; }
    public void ResetsubOfPart() { __pbn__subOfPart = null; }
    private uint? __pbn__subOfPart;

    /// <summary>
    /// Unknown tags read into this entry are kept in __pbn__extensionData through this method.
    /// </summary>
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }
}
