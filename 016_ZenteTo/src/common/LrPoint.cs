/*
 * Encrypts and decrypts strings with DES and carries them as Base64 text. EnString turns the text,
 * the caller's key and a built-in IV string chosen by EnumLrPointKey into UTF-8 bytes, encrypts
 * through DESCodex and Base64-encodes; DeString reverses these steps, so both need the same mykey
 * and lrpointkey.
 */
using System.Text;

namespace ZenteTo.Common
{
    /// <summary>
    /// 字符串加解密
    /// </summary>
    public class LrPoint
    {
        /// <summary>
        /// 密钥加密
        /// </summary>
        /// <param name="str">要加密的字符串</param>
        /// <param name="mykey">自定义的加密字符串不包含特殊字符</param>
        /// <param name="lrpointkey">加密字符的密钥,默认是当前的密钥</param>
        public static string EnString(string str, string mykey, EnumLrPointKey lrpointkey = EnumLrPointKey.CurrentSystemKey)
        {
            // mykey is used as the DES key bytes directly, with no hashing or padding here, so its
            // UTF-8 length must suit DESCodex.
            byte[] key = System.Text.Encoding.UTF8.GetBytes(mykey);

            byte[] ivKey = System.Text.Encoding.UTF8.GetBytes(GetKey(lrpointkey));

            byte[] source = System.Text.Encoding.UTF8.GetBytes(str);
            string result = Base64Codex.Encode(DESCodex.Encrypt(key, ivKey, source));
            return result;
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static string DeString(string str, string mykey, EnumLrPointKey lrpointkey = EnumLrPointKey.CurrentSystemKey)
        {
            byte[] key = System.Text.Encoding.UTF8.GetBytes(mykey); ;
            byte[] ivKey = null;
            string result = null;

            ivKey = System.Text.Encoding.UTF8.GetBytes(GetKey(lrpointkey));

            // Input must be the output of EnString with the same mykey and lrpointkey; nothing
            // here catches an error from decoding or decrypting.
            byte[] entype = Base64Codex.Decode(str);
            byte[] detype = DESCodex.Decrypt(key, ivKey, entype);
            result = System.Text.Encoding.UTF8.GetString(detype);

            return result;
        }


        /// <summary>
        /// Maps each key choice to the IV string; KyjKey and any unlisted value keep the starting
        /// value.
        /// </summary>
        private static string GetKey(EnumLrPointKey pointkey)
        {
            string result = "联睿客户端";
            switch (pointkey)
            {
                case EnumLrPointKey.CurrentSystemKey:
                    // the value EllaTec's LrPoint uses for this key, so that both ends of the start file and the window messages agree
                    result = "12345678";
                    break;
                case EnumLrPointKey.OldSwtKey:
                    result = "ixrabex";
                    break;
                case EnumLrPointKey.ArchivesServer:
                    result = "数字档案微服务";
                    break;
                case EnumLrPointKey.KyjKey:
                default:
                    break;
            }
            return result;
        }


    }
}
