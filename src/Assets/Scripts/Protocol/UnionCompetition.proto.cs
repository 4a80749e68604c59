/*
 * Defines the protobuf-net message classes for a team competition mode: request/response pairs,
 * server push notifications, and the arena, runtime-config and frame payloads nested inside them.
 * Each class maps its properties to wire tags through ProtoContract and ProtoMember attributes.
 * Scalar fields sit in nullable backing fields, so "never set" stays distinct from a zero value.
 * Getters fall back to a default, ShouldSerializeX reports whether the field was set, and ResetX
 * returns it to unset. Every class also carries an extension slot, so protobuf-net can keep fields
 * a class does not declare.
 */
namespace pb {
  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionArenaInfo : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The teams list is created here so it is never null on a new instance. Its setter is private,
    /// so decoding adds entries to this same list instead of replacing it.
    /// </summary>
    public UnionCompetitionArenaInfo() {
      this.teams = new global::System.Collections.Generic.List<UnionCompetitionTeamInfo>();
    }

    /// <summary>
    /// Holds wire fields this class does not declare. It stays null until GetExtensionObject is
    /// called with createIfMissing true.
    /// </summary>
    private global::ProtoBuf.IExtension __pbn__extensionData;
    /// <summary>
    /// Explicit IExtensible implementation that hands the backing field by reference to
    /// Extensible.GetExtensionObject, which creates the holder lazily and stores it back into
    /// __pbn__extensionData.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
     => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Repeated field under tag 1. An empty list writes nothing, and decoding appends each team in
    /// wire order.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1)]
    public global::System.Collections.Generic.List<UnionCompetitionTeamInfo> teams { get; private set; }

    /// <summary>
    /// The nullable backing lets an explicit 0 differ from unset. Assigning myTeamIndex = 0 makes
    /// ShouldSerializemyTeamIndex true, while a fresh instance also reads 0 but reports false.
    /// </summary>
    private uint? __pbn__myTeamIndex;
    [global::ProtoBuf.ProtoMember(2)]
    public uint myTeamIndex {
      get { return __pbn__myTeamIndex ?? default(uint); }
      set { __pbn__myTeamIndex = value; }
    }
    /// <summary>
    /// protobuf-net finds this method by its name pattern and writes tag 2 only when it returns
    /// true.
    /// </summary>
    public bool ShouldSerializemyTeamIndex() => __pbn__myTeamIndex != null;
    /// <summary>
    /// Clearing to null makes the getter read 0 again and drops tag 2 from the next encode.
    /// </summary>
    public void ResetmyTeamIndex() => __pbn__myTeamIndex = null;

  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionQueryServerReq : global::ProtoBuf.IExtensible {
    public UnionCompetitionQueryServerReq() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  
    /// <summary>
    /// Nested message under tag 1. A null head means the field is left out when encoding.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1)]
    public RequestHead head { get; set; }
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionQueryServerRsp : global::ProtoBuf.IExtensible {
    public UnionCompetitionQueryServerRsp() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Status code under tag 1. An unset ret reads 0, so only ShouldSerializeret shows whether the
    /// server sent one.
    /// </summary>
    private int? __pbn__ret;
    [global::ProtoBuf.ProtoMember(1)]
    public int ret {
      get { return __pbn__ret ?? default(int); }
      set { __pbn__ret = value; }
    }
    public bool ShouldSerializeret() => __pbn__ret != null;
    public void Resetret() => __pbn__ret = null;

    /// <summary>
    /// String backing. Null means unset, and null is also what ResetIP and assigning null produce.
    /// </summary>
    private string __pbn__IP;
    /// <summary>
    /// DefaultValue("") matches the getter's fallback below. Reading IP never yields null.
    /// </summary>
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(2)]
    public string IP {
      get { return __pbn__IP ?? ""; }
      set { __pbn__IP = value; }
    }
    /// <summary>
    /// An explicitly assigned empty string is non-null, so it still counts as set here.
    /// </summary>
    public bool ShouldSerializeIP() => __pbn__IP != null;
    public void ResetIP() => __pbn__IP = null;

    /// <summary>
    /// Stored as uint. Nothing here limits it to the 0–65535 port range, and any value passes
    /// through unchanged.
    /// </summary>
    private uint? __pbn__tcpPort;
    [global::ProtoBuf.ProtoMember(3)]
    public uint tcpPort {
      get { return __pbn__tcpPort ?? default(uint); }
      set { __pbn__tcpPort = value; }
    }
    public bool ShouldSerializetcpPort() => __pbn__tcpPort != null;
    public void ResettcpPort() => __pbn__tcpPort = null;

    /// <summary>
    /// Same handling as tcpPort under tag 4. Both ports are independent optionals, so one can be
    /// set without the other.
    /// </summary>
    private uint? __pbn__udpPort;
    [global::ProtoBuf.ProtoMember(4)]
    public uint udpPort {
      get { return __pbn__udpPort ?? default(uint); }
      set { __pbn__udpPort = value; }
    }
    public bool ShouldSerializeudpPort() => __pbn__udpPort != null;
    public void ResetudpPort() => __pbn__udpPort = null;
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionClientRuntimeConfig : global::ProtoBuf.IExtensible {
    /// <summary>
    /// This class declares no constructor, so the implicit parameterless one is used. It has no
    /// list field that would need creating up front.
    /// </summary>
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// The five speed fields are independent optional longs under tags 1–5. Nothing here checks one
    /// against another, so speedMin may exceed speedMax, and every unset field reads 0.
    /// </summary>
    private long? __pbn__speedUpUnit;
    /// <summary>
    /// A long with the default data format is written as a plain varint. A negative value therefore
    /// takes ten bytes on the wire.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1)]
    public long speedUpUnit {
      get { return __pbn__speedUpUnit ?? default(long); }
      set { __pbn__speedUpUnit = value; }
    }
    public bool ShouldSerializespeedUpUnit() => __pbn__speedUpUnit != null;
    public void ResetspeedUpUnit() => __pbn__speedUpUnit = null;

    private long? __pbn__speedDownUnit;
    [global::ProtoBuf.ProtoMember(2)]
    public long speedDownUnit {
      get { return __pbn__speedDownUnit ?? default(long); }
      set { __pbn__speedDownUnit = value; }
    }
    public bool ShouldSerializespeedDownUnit() => __pbn__speedDownUnit != null;
    public void ResetspeedDownUnit() => __pbn__speedDownUnit = null;

    private long? __pbn__speedMax;
    [global::ProtoBuf.ProtoMember(3)]
    public long speedMax {
      get { return __pbn__speedMax ?? default(long); }
      set { __pbn__speedMax = value; }
    }
    public bool ShouldSerializespeedMax() => __pbn__speedMax != null;
    public void ResetspeedMax() => __pbn__speedMax = null;

    private long? __pbn__speedMin;
    [global::ProtoBuf.ProtoMember(4)]
    public long speedMin {
      get { return __pbn__speedMin ?? default(long); }
      set { __pbn__speedMin = value; }
    }
    public bool ShouldSerializespeedMin() => __pbn__speedMin != null;
    public void ResetspeedMin() => __pbn__speedMin = null;

    /// <summary>
    /// Tag 5 follows the same unset-reads-0 rule, so a missing value and an explicit 0 look alike
    /// unless ShouldSerializespeedDownOnCollide is checked.
    /// </summary>
    private long? __pbn__speedDownOnCollide;
    [global::ProtoBuf.ProtoMember(5)]
    public long speedDownOnCollide {
      get { return __pbn__speedDownOnCollide ?? default(long); }
      set { __pbn__speedDownOnCollide = value; }
    }
    public bool ShouldSerializespeedDownOnCollide() => __pbn__speedDownOnCollide != null;
    public void ResetspeedDownOnCollide() => __pbn__speedDownOnCollide = null;
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionEnterReq : global::ProtoBuf.IExtensible {
    public UnionCompetitionEnterReq() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  
    /// <summary>
    /// Only field of the enter request. If never assigned, nothing is written and the receiver
    /// decodes 0.
    /// </summary>
    private uint? __pbn__clientVersion;
    [global::ProtoBuf.ProtoMember(1)]
    public uint clientVersion {
      get { return __pbn__clientVersion ?? default(uint); }
      set { __pbn__clientVersion = value; }
    }
    public bool ShouldSerializeclientVersion() => __pbn__clientVersion != null;
    public void ResetclientVersion() => __pbn__clientVersion = null;
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionEnterRsp : global::ProtoBuf.IExtensible {
    public UnionCompetitionEnterRsp() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    private int? __pbn__ret;
    [global::ProtoBuf.ProtoMember(1)]
    public int ret {
      get { return __pbn__ret ?? default(int); }
      set { __pbn__ret = value; }
    }
    public bool ShouldSerializeret() => __pbn__ret != null;
    public void Resetret() => __pbn__ret = null;

    /// <summary>
    /// Nested arena snapshot. It is null when the response omits it, so callers must null-check
    /// before reading teams or myTeamIndex.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2)]
    public UnionCompetitionArenaInfo arenaInfo { get; set; }

    /// <summary>
    /// Also null when absent. Its type is declared elsewhere in the pb namespace.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3)]
    public UnionCompetitionRoundProcessInfo roundProcessInfo { get; set; }

    /// <summary>
    /// 64-bit unsigned value. An unset serverMilli reads 0.
    /// </summary>
    private ulong? __pbn__serverMilli;
    [global::ProtoBuf.ProtoMember(4)]
    public ulong serverMilli {
      get { return __pbn__serverMilli ?? default(ulong); }
      set { __pbn__serverMilli = value; }
    }
    public bool ShouldSerializeserverMilli() => __pbn__serverMilli != null;
    public void ResetserverMilli() => __pbn__serverMilli = null;

    /// <summary>
    /// maxFrameIndex and maxImpFrameIndex are separate optional uints under tags 5 and 6. Each
    /// reads 0 when missing, and no ordering between them is enforced here.
    /// </summary>
    private uint? __pbn__maxFrameIndex;
    [global::ProtoBuf.ProtoMember(5)]
    public uint maxFrameIndex {
      get { return __pbn__maxFrameIndex ?? default(uint); }
      set { __pbn__maxFrameIndex = value; }
    }
    public bool ShouldSerializemaxFrameIndex() => __pbn__maxFrameIndex != null;
    public void ResetmaxFrameIndex() => __pbn__maxFrameIndex = null;

    private uint? __pbn__maxImpFrameIndex;
    [global::ProtoBuf.ProtoMember(6)]
    public uint maxImpFrameIndex {
      get { return __pbn__maxImpFrameIndex ?? default(uint); }
      set { __pbn__maxImpFrameIndex = value; }
    }
    public bool ShouldSerializemaxImpFrameIndex() => __pbn__maxImpFrameIndex != null;
    public void ResetmaxImpFrameIndex() => __pbn__maxImpFrameIndex = null;
    /// <summary>
    /// Tag 7 carries the runtime speed settings as a nested message. It is null if the server
    /// leaves it out.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7)]
    public UnionCompetitionClientRuntimeConfig clientRuntimeConfig { get; set; }
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionRestoreReq : global::ProtoBuf.IExtensible {
    public UnionCompetitionRestoreReq() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionRestoreRsp : global::ProtoBuf.IExtensible {
    /// <summary>
    /// frameList is created here, for the same reason teams is created in
    /// UnionCompetitionArenaInfo: decoding appends to it.
    /// </summary>
    public UnionCompetitionRestoreRsp() {
      this.frameList = new global::System.Collections.Generic.List<FSyncFrame>();
    }

    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
     => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    private int? __pbn__ret;
    [global::ProtoBuf.ProtoMember(1)]
    public int ret {
      get { return __pbn__ret ?? default(int); }
      set { __pbn__ret = value; }
    }
    public bool ShouldSerializeret() => __pbn__ret != null;
    public void Resetret() => __pbn__ret = null;

    [global::ProtoBuf.ProtoMember(2)]
    public UnionCompetitionArenaInfo arenaInfo { get; set; }

    [global::ProtoBuf.ProtoMember(3)]
    public UnionCompetitionRoundProcessInfo roundProcessInfo { get; set; }

    /// <summary>
    /// Repeated FSyncFrame entries under tag 4, kept in the order they arrived. An empty list
    /// encodes nothing.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4)]
    public global::System.Collections.Generic.List<FSyncFrame> frameList { get; private set; }

    /// <summary>
    /// Uses tag 5 in this class, unlike tag 4 in UnionCompetitionEnterRsp. Tags are per message, so
    /// the same property name can sit at different numbers.
    /// </summary>
    private ulong? __pbn__serverMilli;
    [global::ProtoBuf.ProtoMember(5)]
    public ulong serverMilli {
      get { return __pbn__serverMilli ?? default(ulong); }
      set { __pbn__serverMilli = value; }
    }
    public bool ShouldSerializeserverMilli() => __pbn__serverMilli != null;
    public void ResetserverMilli() => __pbn__serverMilli = null;
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionWantExitReq : global::ProtoBuf.IExtensible {
    public UnionCompetitionWantExitReq() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionWantExitRsp : global::ProtoBuf.IExtensible {
    public UnionCompetitionWantExitRsp() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  
    /// <summary>
    /// Single status field. A response whose ret was never assigned encodes as an empty message.
    /// </summary>
    private int? __pbn__ret;
    [global::ProtoBuf.ProtoMember(1)]
    public int ret {
      get { return __pbn__ret ?? default(int); }
      set { __pbn__ret = value; }
    }
    public bool ShouldSerializeret() => __pbn__ret != null;
    public void Resetret() => __pbn__ret = null;
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionUDPPingReq : global::ProtoBuf.IExtensible {
    public UnionCompetitionUDPPingReq() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionUDPPingRsp : global::ProtoBuf.IExtensible {
    public UnionCompetitionUDPPingRsp() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  
    private int? __pbn__ret;
    [global::ProtoBuf.ProtoMember(1)]
    public int ret {
      get { return __pbn__ret ?? default(int); }
      set { __pbn__ret = value; }
    }
    public bool ShouldSerializeret() => __pbn__ret != null;
    public void Resetret() => __pbn__ret = null;
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionSwitchSideReq : global::ProtoBuf.IExtensible {
    public UnionCompetitionSwitchSideReq() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionSwitchSideRsp : global::ProtoBuf.IExtensible {
    public UnionCompetitionSwitchSideRsp() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  
    private int? __pbn__ret;
    [global::ProtoBuf.ProtoMember(1)]
    public int ret {
      get { return __pbn__ret ?? default(int); }
      set { __pbn__ret = value; }
    }
    public bool ShouldSerializeret() => __pbn__ret != null;
    public void Resetret() => __pbn__ret = null;
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionArenaInfoNotify : global::ProtoBuf.IExtensible {
    public UnionCompetitionArenaInfoNotify() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Reference to a full arena snapshot under tag 1. It is null when absent.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1)]
    public UnionCompetitionArenaInfo arenaInfo { get; set; }

    /// <summary>
    /// Tag 2 here, after the payload, as in the other notify classes, where serverMilli follows the
    /// payload tags.
    /// </summary>
    private ulong? __pbn__serverMilli;
    [global::ProtoBuf.ProtoMember(2)]
    public ulong serverMilli {
      get { return __pbn__serverMilli ?? default(ulong); }
      set { __pbn__serverMilli = value; }
    }
    public bool ShouldSerializeserverMilli() => __pbn__serverMilli != null;
    public void ResetserverMilli() => __pbn__serverMilli = null;
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionArenaTeamJoinNotify : global::ProtoBuf.IExtensible {
    public UnionCompetitionArenaTeamJoinNotify() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Carries a single team rather than the whole teams list of UnionCompetitionArenaInfo.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1)]
    public UnionCompetitionTeamInfo teamInfo { get; set; }

    private ulong? __pbn__serverMilli;
    [global::ProtoBuf.ProtoMember(2)]
    public ulong serverMilli {
      get { return __pbn__serverMilli ?? default(ulong); }
      set { __pbn__serverMilli = value; }
    }
    public bool ShouldSerializeserverMilli() => __pbn__serverMilli != null;
    public void ResetserverMilli() => __pbn__serverMilli = null;
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionSwitchSideNotify : global::ProtoBuf.IExtensible {
    public UnionCompetitionSwitchSideNotify() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Uid of the member concerned. It reads 0 when unset, so 0 cannot be told apart from missing
    /// without ShouldSerializeuid.
    /// </summary>
    private uint? __pbn__uid;
    [global::ProtoBuf.ProtoMember(1)]
    public uint uid {
      get { return __pbn__uid ?? default(uint); }
      set { __pbn__uid = value; }
    }
    public bool ShouldSerializeuid() => __pbn__uid != null;
    public void Resetuid() => __pbn__uid = null;

    /// <summary>
    /// Nullable enum backing. Unset reads as ShipSideNone, matching the DefaultValue attribute.
    /// </summary>
    private EnumUnionCompetitionShipSide? __pbn__side;
    [global::System.ComponentModel.DefaultValue(EnumUnionCompetitionShipSide.ShipSideNone)]
    [global::ProtoBuf.ProtoMember(2)]
    public EnumUnionCompetitionShipSide side {
      get { return __pbn__side ?? EnumUnionCompetitionShipSide.ShipSideNone; }
      set { __pbn__side = value; }
    }
    /// <summary>
    /// An explicit assignment of ShipSideNone is non-null, so it still counts as set here, unlike a
    /// side never assigned.
    /// </summary>
    public bool ShouldSerializeside() => __pbn__side != null;
    public void Resetside() => __pbn__side = null;

    private ulong? __pbn__serverMilli;
    [global::ProtoBuf.ProtoMember(3)]
    public ulong serverMilli {
      get { return __pbn__serverMilli ?? default(ulong); }
      set { __pbn__serverMilli = value; }
    }
    public bool ShouldSerializeserverMilli() => __pbn__serverMilli != null;
    public void ResetserverMilli() => __pbn__serverMilli = null;
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionMemberChangedNotify : global::ProtoBuf.IExtensible {
    /// <summary>
    /// memberList is created up front because its setter is private and decoding adds to it.
    /// </summary>
    public UnionCompetitionMemberChangedNotify() {
      this.memberList = new global::System.Collections.Generic.List<UnionCompetitionTeamMemberInfo>();
    }

    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
     => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Repeated member entries under tag 1, in wire order. An empty list means the notify carried
    /// no members.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1)]
    public global::System.Collections.Generic.List<UnionCompetitionTeamMemberInfo> memberList { get; private set; }

    private ulong? __pbn__serverMilli;
    [global::ProtoBuf.ProtoMember(2)]
    public ulong serverMilli {
      get { return __pbn__serverMilli ?? default(ulong); }
      set { __pbn__serverMilli = value; }
    }
    public bool ShouldSerializeserverMilli() => __pbn__serverMilli != null;
    public void ResetserverMilli() => __pbn__serverMilli = null;
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionCaptainChangedNotify : global::ProtoBuf.IExtensible {
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Nested captain message. It is null when the notify omits it.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1)]
    public UnionCompetitionTeamCaptainInfo captain { get; set; }

    private ulong? __pbn__serverMilli;
    [global::ProtoBuf.ProtoMember(2)]
    public ulong serverMilli {
      get { return __pbn__serverMilli ?? default(ulong); }
      set { __pbn__serverMilli = value; }
    }
    public bool ShouldSerializeserverMilli() => __pbn__serverMilli != null;
    public void ResetserverMilli() => __pbn__serverMilli = null;
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionCaptainCommandReq : global::ProtoBuf.IExtensible {
    public UnionCompetitionCaptainCommandReq() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// The enum is nullable, so an unset command differs from an explicit CaptainCommandNone even
    /// though both read the same.
    /// </summary>
    private pb.EnumUnionCompetitionCaptainCommand? __pbn__command;
    [global::System.ComponentModel.DefaultValue(EnumUnionCompetitionCaptainCommand.CaptainCommandNone)]
    [global::ProtoBuf.ProtoMember(2)]
    public pb.EnumUnionCompetitionCaptainCommand command {
      // Fallback for an unset command. It matches the DefaultValue attribute above.
      get { return __pbn__command ?? EnumUnionCompetitionCaptainCommand.CaptainCommandNone; }
      set { __pbn__command = value; }
    }
    public bool ShouldSerializecommand() => __pbn__command != null;
    public void Resetcommand() => __pbn__command = null;
  }

  [global::ProtoBuf.ProtoContract()]
  public class UnionCompetitionCaptainCommandRsp : global::ProtoBuf.IExtensible {
    public UnionCompetitionCaptainCommandRsp() {}
    
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    private int? __pbn__ret;
    [global::ProtoBuf.ProtoMember(1)]
    public int ret {
      get { return __pbn__ret ?? default(int); }
      set { __pbn__ret = value; }
    }
    public bool ShouldSerializeret() => __pbn__ret != null;
    public void Resetret() => __pbn__ret = null;

    /// <summary>
    /// Unsigned 64-bit value under tag 2. It reads 0 when the response omits it, so callers should
    /// check ShouldSerializenextCommandTime before treating 0 as a real time.
    /// </summary>
    private ulong? __pbn__nextCommandTime;
    [global::ProtoBuf.ProtoMember(2)]
    public ulong nextCommandTime {
      get { return __pbn__nextCommandTime ?? default(ulong); }
      set { __pbn__nextCommandTime = value; }
    }
    public bool ShouldSerializenextCommandTime() => __pbn__nextCommandTime != null;
    public void ResetnextCommandTime() => __pbn__nextCommandTime = null;
  }
}
