/*
 * Wraps a message for protobuf-net as a head at tag 1 and an opaque byte payload at tag 2. Unknown
 * fields are kept in extension storage, so they survive a read-then-write round trip.
 */
namespace pb
{
  using global::System;
  using global::System.Collections.Generic;
  using global::System.Text;
  using global::System.ComponentModel;
  using global::System.IO;
  using global::System.Threading;
  using global::ProtoBuf;
  using global::ProtoBuf.Meta;
  using global::System.Collections;

  [ProtoContract()]
  public class Packet : IExtensible
  {
    private byte[] __pbn__Body;
    [ProtoMember(1)]
    public pb.PacketHead Head { get; set; }
    [ProtoMember(2)]
    public byte[] Body
    {
      get { return __pbn__Body; }
      set { __pbn__Body = value; }
    }
    /// <summary>
    /// An empty array is still written. Only a null Body leaves tag 2 off the wire.
    /// </summary>
    public bool ShouldSerializeBody() { return Body != null; }
    public void ResetBody() { Body = (byte[])null; }
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

}
