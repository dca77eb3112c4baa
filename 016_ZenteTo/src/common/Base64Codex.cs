/*
 * Converts between binary data and Base64 text through System.Convert. The string overload first
 * turns the text into UTF-8 bytes, then swaps '+' for '.' and '/' for '*'. Every method is static
 * and keeps no state, and each one reports null or bad input through its return value instead of
 * throwing.
 */
using System;

namespace ZenteTo.Common
{
    /// <summary>
    /// Base64编码服务提供程序
    /// 主要用于参数信息的编码、解码
    /// </summary>
    public class Base64Codex
    {
        /// <summary>
        /// 将二进制数据编码成文本
        /// 返回null表示数据为空
        /// </summary>
        /// <param name="data">待编码的二进制数据</param>
        /// <returns>返回经过编码的文本数据</returns>
        public static string Encode(byte[] data)
        {
            // Null input gives null, while an empty array gives an empty string from
            // ToBase64String.
            if (data == null)
            {
                return null;
            }

            string strRetVal;
            strRetVal = (string)(System.Convert.ToBase64String(data));

            return strRetVal;
        }

        /// <summary>
        /// 将文本数据编码
        /// 数据为空时返回空字符串，返回null表示编码出异常
        /// </summary>
        /// <param name="data">待编码的文本数据</param>
        /// <returns>返回经过编码的文本数据</returns>
        public static string Encode(string data)
        {
            string strRetVal;

            try
            {
                // Both null and "" produce String.Empty here, so the null result in the catch only
                // comes from a caught exception.
                if (String.IsNullOrEmpty(data))
                {
                    strRetVal = String.Empty;
                }
                else
                {
                    // For example, "~~~" becomes the bytes 7E 7E 7E, which encode to "fn5+" and
                    // leave here as "fn5.".
                    strRetVal = (string)(
                        Encode(System.Text.Encoding.UTF8.GetBytes(data))
                            .Replace('+', '.')
                            .Replace('/', '*')
                        );
                }
            }
            catch
            {
                strRetVal = null;
            }

            return strRetVal;
        }

        /// <summary>
        /// 将已编码的文本解码为二进制数据
        /// 返回null表示数据为空或解码出异常
        /// </summary>
        /// <param name="data">待解码的文本</param>
        /// <returns>经过解码后得到的二进制数据</returns>
        public static byte[] Decode(string data)
        {
            byte[] btRetVal;

            if (data == null)
            {
                btRetVal = null;
            }
            else
            {
                try
                {
                    // Malformed text, such as a length that is not a multiple of four, throws here
                    // and is turned into null; an empty string decodes to an empty array.
                    btRetVal = (byte[])(System.Convert.FromBase64String(data));
                }
                catch
                {
                    btRetVal = null;
                }
            }

            return btRetVal;
        }
    }
}
