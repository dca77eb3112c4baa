/*
 * Wraps Convert's Base64 conversions so that null passes through as null and malformed input to
 * Decode also gives null instead of an exception, leaving callers a single null check.
 */
using System;
using System.Runtime.CompilerServices;

namespace ObviNor.Common
{
    public class Base64Codex
    {
        /// <summary>
        /// 对字节数组进行Base64编码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Encode(byte[] data)
        {
            if (data == null) return null;
            return Convert.ToBase64String(data);
        }
        /// <summary>
        /// 对字符串进行Base64解码为字节数组
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Decode(string data)
        {
            if (data == null)
                return null;
            // Input with a bad length or invalid characters makes Convert throw FormatException,
            // which is swallowed here.
            try
            {
                return Convert.FromBase64String(data);
            }
            catch
            {
                return null;
            }
        }
    }
}
