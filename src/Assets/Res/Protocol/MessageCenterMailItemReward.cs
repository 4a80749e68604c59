/*
 * Wraps the repeated list of CommonRewardItem entries that MessageCenterMailItem carries at tag
 * 12.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace pb
{
  [global::ProtoBuf.ProtoContract()]
  public class MessageCenterMailItemReward : IExtensible
  {
    private IExtension __pbn__extensionData;

    public MessageCenterMailItemReward()
    {
      // The list is created up front and has a private setter, so deserialized elements are
      // appended to it and callers never see a null list.
      this.reward = new List<CommonRewardItem>();
    }

    [global::ProtoBuf.ProtoMember(1, Name = @"reward", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<CommonRewardItem> reward { get; private set; }

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  }
}
