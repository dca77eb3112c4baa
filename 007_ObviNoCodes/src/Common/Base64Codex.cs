using System;

namespace ObviNo.Codes.Common
{
    public class Base64Codex
    {
        /// <summary>
        /// Convert byte array to a base64 encoding string.
        /// </summary>
        /// <param name="data">The byte array data to be encoded.</param>
        /// <returns>The base64 encoding result.If data source is null, the return value is Null</returns>
        /// <remarks>If the data is null, this function will return null value.</remarks>
        
        public static string Encode(byte[] data)
        {
            bool bLackData = (data == null);
            string retString = null;
            if (bLackData)
            {
                return null;
            }
            else
            {
                retString = Convert.ToBase64String(data);
                return retString;
            }
        }

        /// <summary>
        /// 对Base64String进行解码.
        /// Decode the base64 encoding string
        /// </summary>
        /// <param name="data"></param>
        /// <returns>The seqarray of decoded bytes.</returns>
        /// <remarks>If the data is null or not valid base64, this function will return null value.
        /// </remarks>
        public static byte[] Decode(string data)
        {
            bool bLackData = (null == data);
            byte[] decoded = null;
            if (bLackData)
            {
                return null;
            }
            else
            {
                try
                {
                    decoded = Convert.FromBase64String(data);
                }
                catch (Exception)
                {
                    decoded = null;
                }
            }
            byte[] retByte = decoded;
            return retByte;
        }
    }
}
