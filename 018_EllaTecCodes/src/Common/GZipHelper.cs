using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace EllaTec.Codes.Common
{
    /// <summary>Servers that answer gzip-compressed bodies as base64 text (DaoJuLiang's card endpoint). It stood nowhere in 018.</summary>
    public static class GZipHelper
    {
        /// <summary>The UTF-8 text of a base64, gzip-compressed body; "" for an empty one.</summary>
        public static string GZipDecompressString(string text)
        {
            if (string.IsNullOrEmpty(text)) return "";
            using (var gz = new GZipStream(new MemoryStream(Convert.FromBase64String(text)), CompressionMode.Decompress))
            using (var sr = new StreamReader(gz, Encoding.UTF8))
                return sr.ReadToEnd();
        }
    }
}
