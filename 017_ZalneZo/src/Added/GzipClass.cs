using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace ZalneZo
{
    /// <summary>The robot server sends history gzip-compressed, as base64 text (AsycData.4/.6). Not in the first commit.</summary>
    public static class GzipClass
    {
        public static string GZipDecompressString(string text)
        {
            if (string.IsNullOrEmpty(text)) return "";
            using (var gz = new GZipStream(new MemoryStream(Convert.FromBase64String(text)), CompressionMode.Decompress))
            using (var sr = new StreamReader(gz, Encoding.UTF8))
                return sr.ReadToEnd();
        }
    }
}
