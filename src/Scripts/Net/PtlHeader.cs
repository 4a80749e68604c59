/*
 * Defines the 24-byte packet header and its wire form. Encode and Decode write and read the seven
 * fields in one fixed order, each through the byte-order helpers in PtlPackageUtil. CalcCksum and
 * VerifyCksum compute and check the value kept in the last field.
 */
using System;
using System.IO;

public class PtlHeader
{
    public const int HEADER_LENGTH = 24;

    /// <summary>
    /// Shift for each byte position inside a four-byte group, so the bytes are summed as
    /// little-endian words.
    /// </summary>
    private static int[] ShiftBits = new int[] { 0, 8, 16, 24 };

    public ushort Magic { get; set; }
    public ushort Version { get; set; }
    public uint Uid { get; set; }
    public uint CmdId { get; set; }
    public uint Seq { get; set; }
    public uint BodyLength { get; set; }
    public uint Cksum { get; set; }

    /// <summary>
    /// The field order must match Decode: length 4 bytes, magic 2, version 2, then uid, command,
    /// sequence and checksum at 4 each, 24 bytes in total.
    /// </summary>
    public static void Encode(BinaryWriter writer, PtlHeader header)
    {
        PtlPackageUtil.WriteUInt32(writer, header.BodyLength);
        PtlPackageUtil.WriteUInt16(writer, header.Magic);
        PtlPackageUtil.WriteUInt16(writer, header.Version);
        PtlPackageUtil.WriteUInt32(writer, header.Uid);
        PtlPackageUtil.WriteUInt32(writer, header.CmdId);
        PtlPackageUtil.WriteUInt32(writer, header.Seq);
        PtlPackageUtil.WriteUInt32(writer, header.Cksum);
    }

    public static PtlHeader Decode(BinaryReader reader)
    {
        PtlHeader header = new PtlHeader();
        header.BodyLength = PtlPackageUtil.ReadUInt32(reader);
        header.Magic = PtlPackageUtil.ReadUInt16(reader);
        header.Version = PtlPackageUtil.ReadUInt16(reader);
        header.Uid = PtlPackageUtil.ReadUInt32(reader);
        header.CmdId = PtlPackageUtil.ReadUInt32(reader);
        header.Seq = PtlPackageUtil.ReadUInt32(reader);
        header.Cksum = PtlPackageUtil.ReadUInt32(reader);
        return header;
    }

    public static uint CalcCksum(byte[] packageBuffer)
    {
        uint sum = 0;
        if (null != packageBuffer)
        {
            // Rounds the length down to a multiple of four, so for 5 bytes n is 4.
            var n = (packageBuffer.Length >> 2) << 2;
            for (int index = 0; index < n; index = index + 4)
            {
                for (int i = 0; i < 4; i++)
                {
                    sum = sum + ((uint)packageBuffer[index + i] << ShiftBits[i]);
                }
            }
            // The 1 to 3 leftover bytes form a partial word. For bytes {1,2,3,4,5} the sum is
            // 0x04030201 + 5 = 0x04030206, and the result is 0xFBFCFDF9.
            for (int index = n; index < packageBuffer.Length; index = index + 1)
            {
                sum = sum + ((uint)packageBuffer[index] << ShiftBits[index - n]);
            }
        }
        // Returns the complement, so a null or empty buffer gives 0xFFFFFFFF.
        return ~sum;
    }

    public static bool VerifyCksum(PtlHeader header, byte[] packageBuffer)
    {
        uint newCksum = CalcCksum(packageBuffer);
        // A computed checksum of 0 is rejected even when it matches. The caller must pass the same
        // bytes the sender summed, and CreateHeader sums the body alone.
        return 0 != newCksum && header.Cksum == newCksum;
    }

    public int GetLength()
    {
        return PtlHeader.HEADER_LENGTH;
    }

    public void Dispose()
    {
    }
}
