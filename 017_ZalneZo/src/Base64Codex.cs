/*
 * Converts between bytes or UTF-8 text and Base64 strings through static helpers that return null
 * instead of throwing on failure. The string encoder swaps '+' for '.' and '/' for '*' in its
 * output, while the byte encoder and Decode use the standard Base64 alphabet through Convert.
 */
using System;

using System.Text;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
    public class Base64Codex
    {
        // <summary>
        // base64编码解码算法
        // </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Encode(byte[] data)
        {
            // A null array gives null, and any other array gives Convert's output, so an empty
            // array yields an empty string.
            string result;
            bool flag = data == null;
            if (flag)
            {
                result = null;
            }
            else
            {
                result = Convert.ToBase64String(data);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Encode(string data)
        {
            string result;
            try
            {
                // Null and "" both map to string.Empty, so the caller cannot tell them apart from
                // the result.
                bool flag = string.IsNullOrEmpty(data);
                if (flag)
                {
                    result = string.Empty;
                }
                else
                {
                    // Only '+' and '/' are swapped and '=' padding is kept, so a Base64 result of
                    // "/w==" comes back as "*w==".
                    result = Convert.ToBase64String(Encoding.UTF8.GetBytes(data)).Replace('+', '.').Replace('/', '*');
                }
            }
            catch
            {
                // Any exception while encoding is swallowed and reported as null.
                result = null;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Decode(string data)
        {
            byte[] result;
            bool flag = data == null;
            if (flag)
            {
                result = null;
            }
            else
            {
                try
                {
                    // Text with a bad length or bad characters makes Convert throw
                    // FormatException, which becomes null, so a null result means either null
                    // input or unparseable text.
                    result = Convert.FromBase64String(data);
                }
                catch
                {
                    result = null;
                }
            }
            return result;
        }
    }
}
