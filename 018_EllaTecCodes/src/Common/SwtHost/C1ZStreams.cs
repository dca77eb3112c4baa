// The zlib streams of the ComponentOne zip library (C1.C1Zip, commercial, not on NuGet) that ZipClass packs and unpacks
// with: only what ZipClass uses (a Stream over another stream). The writer writes the zlib form (header, deflate data,
// Adler-32) over System.IO.Compression; ZipClass flushes it once after the last write and never closes it, so Flush
// ends the zlib stream as Close does. The reader skips the header and inflates.
namespace C1.C1Zip
{
    using System;
    using System.IO;
    using System.IO.Compression;

    public class C1ZStreamWriter : Stream
    {
        readonly Stream baseStream;
        readonly DeflateStream deflate;
        uint a = 1, b = 0;
        bool closed;

        public C1ZStreamWriter(Stream stream)
        {
            baseStream = stream;
            baseStream.WriteByte(0x78);
            baseStream.WriteByte(0x9C);
            deflate = new DeflateStream(stream, CompressionMode.Compress, true);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
            {
                a = (a + buffer[i]) % 65521;
                b = (b + a) % 65521;
            }
            deflate.Write(buffer, offset, count);
        }

        public override void Flush() => Finish();

        public override void Close()
        {
            Finish();
            base.Close();
        }

        void Finish()
        {
            if (!closed)
            {
                closed = true;
                deflate.Close();
                uint adler = (b << 16) | a;
                baseStream.Write(new[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }, 0, 4);
                baseStream.Flush();
            }
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }

    public class C1ZStreamReader : Stream
    {
        readonly DeflateStream inflate;
        long position;

        public C1ZStreamReader(Stream stream)
        {
            stream.ReadByte();
            stream.ReadByte();
            inflate = new DeflateStream(stream, CompressionMode.Decompress, true);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int n = inflate.Read(buffer, offset, count);
            position += n;
            return n;
        }

        public override void Close()
        {
            inflate.Close();
            base.Close();
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        /// <summary>The unpacked bytes read so far (ZipClass.StreamCopy asks it before copying).</summary>
        public override long Position { get => position; set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
