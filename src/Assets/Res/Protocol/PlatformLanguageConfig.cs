/*
 * Holds one key and value pair of strings as a protobuf-net message. Each string has a nullable
 * backing field, so an unset value reads as "" but is not written. Setting a value marks it
 * present; the Reset methods mark it absent again.
 */
using System.ComponentModel;
using ProtoBuf;

namespace pb
{
  [global::ProtoBuf.ProtoContract()]
  public class PlatformLanguageConfig : IExtensible
  {
    private IExtension __pbn__extensionData;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"languageKey", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue("")]
    public string languageKey
    {
      // Both an absent key and an empty key read as "" here; ShouldSerializelanguageKey returns
      // true only for the second.
      get { return __pbn__languageKey ?? ""; }
      set { __pbn__languageKey = value; }
    }
    public bool ShouldSerializelanguageKey() { return __pbn__languageKey != null; }
    public void ResetlanguageKey() { __pbn__languageKey = null; }
    private string __pbn__languageKey;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"languageValue", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [DefaultValue("")]
    public string languageValue
    {
      get { return __pbn__languageValue ?? ""; }
      set { __pbn__languageValue = value; }
    }
    public bool ShouldSerializelanguageValue() { return __pbn__languageValue != null; }
    public void ResetlanguageValue() { __pbn__languageValue = null; }
    private string __pbn__languageValue;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }
}
