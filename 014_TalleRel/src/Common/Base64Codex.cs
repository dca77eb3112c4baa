/*
 * Converts between byte arrays and Base64 text with two static helpers. Null passes through as
 * null both ways, and decoding also returns null when the text is not valid Base64 rather than
 * throwing.
 */
using System;
using System.Runtime.CompilerServices;

namespace TalleRel.Common
{
    /// <summary>
    /// Base64加密解密
    /// </summary>
    public class Base64Codex
    {
        /// <summary>
        /// 加密
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Encode(byte[] data)
        {
            string str = data == null ? null : Convert.ToBase64String(data);
            return str;
        }



        /// <summary>
        /// 解密
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Decode(string data)
        {
            byte[] result;
            try
            {
                // Example: "QQ==" decodes to the single byte 65. Text with a length that is not a
                // multiple of four, or with characters outside the Base64 alphabet, falls into the
                // catch.
                result = (((data == null) ? null : Convert.FromBase64String(data)));
            }
            catch
            {
                result = null;
            }

            return result;
        }
    }
}
