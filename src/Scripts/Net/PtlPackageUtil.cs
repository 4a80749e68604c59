/*
 * Builds outgoing packages from protobuf messages and supplies the big-endian integer helpers
 * PtlHeader uses. CreatePtlPackage fills default fields, serializes the message, optionally
 * encrypts the body with SymCrypt, then builds a header whose length and checksum describe the
 * final, possibly encrypted, bytes. GetPtlBody reverses that encryption on received bodies.
 */
using System;
using System.IO;
using pb;

public class PtlPackageUtil
{
    /// <summary>
    /// 将protoMsg序列化成通讯协议格式
    /// </summary>
    public static PtlPackage CreatePtlPackage(ProtoBuf.IExtensible protoMsg, CmdId cmdId, uint seq, bool doSymCrypt, string symCryptKey)
    {
        NetUtils.AddDefaultProtoFields(protoMsg);

        var body = ProtocolHelper.Serialize(protoMsg);
        if (doSymCrypt)
        {
            body = EncodeWithSymCrypt(body, symCryptKey);
        }
        // The header is created after encryption so that BodyLength and Cksum match the bytes
        // actually sent.
        var header = CreateHeader(body, cmdId, seq);
        var package = new PtlPackage(header, body);
        return package;
    }

    /// <summary>
    /// 解码加密的body (如果没有加密，则原样返回原buff)
    /// </summary>
    public static byte[] GetPtlBody(byte[] bodyBytes, bool doSymCrypt, string symCryptKey)
    {
        if (true == doSymCrypt)
            return DecodeWithSymCrypt(bodyBytes, symCryptKey);
        else
            return bodyBytes;
    }

    /// <summary>
    /// 对称加密指定数据
    /// </summary>
    static byte[] EncodeWithSymCrypt(byte[] rawData, string symCryptKey)
    {
        // Null or empty data, or an empty key, is returned unencrypted, so doSymCrypt with an
        // empty key sends the plain serialized bytes.
        if (null == rawData || rawData.Length <= 0 || string.IsNullOrEmpty(symCryptKey))
            return rawData;

        byte[] newData = SymCrypt.EnCrypt(rawData, symCryptKey);
        return newData;
    }

    /// <summary>
    /// 对指定数据进行对称解码
    /// </summary>
    static byte[] DecodeWithSymCrypt(byte[] rawData, string symCryptKey)
    {
        // Same guard as EncodeWithSymCrypt: null or empty data, or an empty key, returns the input
        // unchanged.
        if (null == rawData || rawData.Length <= 0 || string.IsNullOrEmpty(symCryptKey))
            return rawData;

        byte[] newData = SymCrypt.DeCrypt(rawData, symCryptKey);
        return newData;
    }

    public static PtlHeader CreateHeader(byte[] body, CmdId id, uint seq)
    {
        PtlHeader header = new PtlHeader();
        // body must not be null here, since its Length is read directly.
        header.BodyLength = (uint)body.Length;
        header.CmdId = (uint)id;
        header.Magic = 0xB19B;
        header.Seq = seq;
        //在请求登陆协议之前，global.userData.uid有可能为0
        header.Uid = (uint)Global.userData.uid;
        header.Version = 1;
        header.Cksum = PtlHeader.CalcCksum(body);
        return header;
    }

    public static ushort SwapUInt16(ushort v)
    {
        // Exchanges the two bytes, so 0x1234 becomes 0x3412.
        return (ushort)(((v & 0x00ff) << 8) | ((v >> 8) & 0x00ff));
    }

    public static uint SwapUInt32(uint v)
    {
        // Swaps each 16-bit half and exchanges the halves, so 0x11223344 becomes 0x44332211.
        return (uint)(((SwapUInt16((ushort)v) & 0x0000ffff) << 16) | (SwapUInt16((ushort)(v >> 16)) & 0x0000ffff));
    }

    public static void WriteUInt32(BinaryWriter writer, uint value)
    {
        // BinaryWriter writes little-endian, so on little-endian hosts swapping first puts the
        // most significant byte on the wire first.
        if (BitConverter.IsLittleEndian)
            writer.Write(SwapUInt32(value));
        else
            writer.Write(value);
    }

    public static void WriteUInt16(BinaryWriter writer, ushort value)
    {
        if (BitConverter.IsLittleEndian)
            writer.Write(SwapUInt16(value));
        else
            writer.Write(value);
    }

    public static uint ReadUInt32(BinaryReader reader)
    {
        uint value = reader.ReadUInt32();
        // Mirror of the write helpers: the value read little-endian is swapped back into the
        // big-endian value that was sent.
        if (BitConverter.IsLittleEndian)
        {
            value = SwapUInt32(value);
        }

        return value;
    }

    public static ushort ReadUInt16(BinaryReader reader)
    {
        ushort value = reader.ReadUInt16();
        if (BitConverter.IsLittleEndian)
        {
            value = SwapUInt16(value);
        }

        return value;
    }
}
