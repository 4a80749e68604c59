/*
 * Encodes a header into a memory stream, decodes it back and checks the fields survive, then shows
 * VerifyCksum accepts the original body and rejects it after one bit changes.
 */
using System.IO;
using Xunit;

namespace Tests.Union
{
    // The union competition's TCP frames: a 24-byte header and a checksum over the body.
    public class PtlHeaderTests
    {
        [Fact]
        public void HeaderRoundTripsAndTheChecksumCatchesACorruptBody()
        {
            byte[] body = { 1, 2, 3, 4, 5, 6, 7 };
            var header = new PtlHeader { Magic = 0x1234, Version = 2, Uid = 10001, CmdId = 7, Seq = 9, BodyLength = (uint)body.Length, Cksum = PtlHeader.CalcCksum(body) };
            var stream = new MemoryStream();
            PtlHeader.Encode(new BinaryWriter(stream), header);
            Assert.Equal(PtlHeader.HEADER_LENGTH, stream.Length);
            // Encode leaves the stream at its end, so it must be rewound or Decode would read past
            // the end.
            stream.Position = 0;
            PtlHeader read = PtlHeader.Decode(new BinaryReader(stream));
            Assert.Equal(new object[] { header.Magic, header.Version, header.Uid, header.CmdId, header.Seq, header.BodyLength }, new object[] { read.Magic, read.Version, read.Uid, read.CmdId, read.Seq, read.BodyLength });
            Assert.True(PtlHeader.VerifyCksum(read, body));
            // The last byte becomes 7 ^ 0x40 = 0x47, while read.Cksum still holds the original
            // body's checksum.
            body[6] ^= 0x40;
            Assert.False(PtlHeader.VerifyCksum(read, body));
        }
    }
}
