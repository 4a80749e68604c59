/*
 * Base for messages that convert themselves to and from bytes: subclasses supply ReadFrom and
 * WriteTo, and the Decode and Encode wrappers run an optional hook first, then the subclass body,
 * turning any exception into a false result. The byte-array overloads create a fresh reader or
 * writer, while the others use the caller's, so several objects can share one stream in sequence.
 */
namespace GCloud
{
    using System;

    public abstract class ApolloBufferBase
    {
        // Methods
        protected ApolloBufferBase()
        {
        }

        /// <summary>
        /// Returns false for null data or when BeforeDecode or ReadFrom throws; after a failure the
        /// object may hold partly read fields.
        /// </summary>
        public bool Decode(byte[] data)
        {
            if (data == null)
            {
                return false;
            }
            try
            {
                ApolloBufferReader reader = new ApolloBufferReader(data);
                this.BeforeDecode(reader);
                this.ReadFrom(reader);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Decode(ApolloBufferReader reader)
        {
            if (reader == null)
            {
                return false;
            }
            try
            {
                this.BeforeDecode(reader);
                this.ReadFrom(reader);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Whenever false is returned, buffer is set to null.
        /// </summary>
        public bool Encode(out byte[] buffer)
        {
            try
            {
                ApolloBufferWriter writer = new ApolloBufferWriter();
                this.BeforeEncode(writer);
                this.WriteTo(writer);
                buffer = writer.GetBufferData();
                return true;
            }
            catch (Exception)
            {
                buffer = null;
                return false;
            }
        }

        /// <summary>
        /// The caller keeps the writer and takes its bytes afterwards; after a failure it may
        /// already hold partial output.
        /// </summary>
        public bool Encode(ApolloBufferWriter writer)
        {
            if (writer == null)
            {
                return false;
            }
            try
            {
                this.BeforeEncode(writer);
                this.WriteTo(writer);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs before ReadFrom in both Decode overloads and does nothing by default.
        /// </summary>
        protected virtual void BeforeDecode(ApolloBufferReader reader)
        {
        }

        protected virtual void BeforeEncode(ApolloBufferWriter writer)
        {
        }

        public abstract void ReadFrom(ApolloBufferReader reader);
        public abstract void WriteTo(ApolloBufferWriter writer);
    }
}
