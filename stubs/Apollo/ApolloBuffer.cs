// Stand-in for Tencent Apollo's buffer codec: the reader and writer the first commit's ApolloBufferBase (namespace GCloud) encodes and decodes through.
using System.IO;

namespace GCloud
{
    public class ApolloBufferReader
    {
        readonly byte[] data;
        public ApolloBufferReader(byte[] data) { this.data = data; }
    }

    public class ApolloBufferWriter
    {
        readonly MemoryStream stream = new MemoryStream();
        public byte[] GetBufferData() => stream.ToArray();
    }
}
