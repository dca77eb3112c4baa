// Packing of the data sets and files that the settings code uploads: a deflate stream over System.IO.Compression,
// the form that wwHttp.jieya_Stream unpacks.
using System.IO;
using System.IO.Compression;

namespace SyvoNo
{
    public class ZipClass
    {
        public static bool CompressStream(Stream srcStream, Stream dstStream)
        {
            try
            {
                srcStream.Position = 0;
                using (var z = new DeflateStream(dstStream, CompressionLevel.Optimal, true)) srcStream.CopyTo(z);
                return true;
            }
            catch { return false; }
        }
    }
}
