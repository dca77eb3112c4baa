/*
 * Converts strings to and from Base64 text encrypted with DES, using the UTF-8 bytes of a
 * caller-supplied key and a fixed UTF-8 IV string picked by each method. EnString and DeString go
 * through DESCodex1, while the BrariRels pair goes through DESCodex with its own IV string.
 * Encryption runs UTF-8 encode, encrypt, then Base64Codex.Encode; decryption runs
 * Base64Codex.Decode, decrypt, then UTF-8 decode.
 */
using System.Text;
using System.Data;
using System.Data.SQLite;



namespace ObdaNor
{
    public class LRPointLy
    {

        /// <summary>
        /// 账户加密
        /// </summary>
        /// <param name="str"></param>
        /// <param name="mykey"></param>
        /// <param name="isaccount"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string EnString(string str,string mykey,bool isaccount=false)
        {
            byte[] key;
            byte[] iv = null;
            byte[] data;
            string strcode = null;
            // The flag picks the IV string. DESCodex1 keeps only the first eight UTF-8 bytes of
            // the IV and of mykey, so keys that differ only after their eighth byte give identical
            // output.
            if (!isaccount)
            {
                iv = Encoding.UTF8.GetBytes("ZOOS.FEEDBACK.NEW#*()!~");
            } else
            {
                iv = Encoding.UTF8.GetBytes("ZOOS.LR.NEW#*!~");
            }
            data = Encoding.UTF8.GetBytes(str);
            // DESCodex1 zero-pads a short key: "abc" becomes 3 key bytes followed by 5 zero bytes.
            key = Encoding.UTF8.GetBytes(mykey);
            byte[] buffer = DESCodex1.Encrypt(key, iv, data);
            strcode = Base64Codex.Encode(buffer);
            return strcode;
        }

      
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string EnBrariRelsString(string str, string mykey)
        {

            byte[] key;
            byte[] iv = null;
            byte[] data;
            string strcode = null;
            // Uses a different IV string from EnString; DeBrariRelsString uses this same string
            // and class to read the text back.
            iv = Encoding.UTF8.GetBytes("ZOOS.BRARIRELS.NEW#*!~");
            data = Encoding.UTF8.GetBytes(str);
            key = Encoding.UTF8.GetBytes(mykey);

            byte[] buffer = DESCodex.Encrypt(key,iv, data);
            strcode = Base64Codex.Encode(buffer);
            return strcode;
        }
        /// <summary>
        /// 解密文件
        /// </summary>
        /// <param name="str"></param>
        /// <param name="mykey"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string DeBrariRelsString(string str, string mykey)
        {
            byte[] key;
            byte[] iv = null;
            byte[] data;
            string returnstr= null;
            iv = Encoding.UTF8.GetBytes("ZOOS.BRARIRELS.NEW#*!~");
            // Reverses EnBrariRelsString step by step: Base64 text back to cipher bytes,
            // decryption with the same key and IV string, then UTF-8 decoding.
            data = Base64Codex.Decode(str);
            key = Encoding.UTF8.GetBytes(mykey);

            byte[] buffer = DESCodex.Decrypt(key, iv, data);
            returnstr = Encoding.UTF8.GetString(buffer);
            return returnstr;
        }

        /// <summary>
        /// 账户解密
        /// </summary>
        /// <param name="str"></param>
        /// <param name="mykey"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string DeString(string str, string mykey)
        {
            byte[] key;
            byte[] iv = null;
            byte[] data=null;
            string returnstr = null;
            // Uses the same IV string as EnString with isaccount left false, so this method
            // reverses that form of the call.
            iv = Encoding.UTF8.GetBytes("ZOOS.FEEDBACK.NEW#*()!~");

            data = Base64Codex.Decode(str);
            key = Encoding.UTF8.GetBytes(mykey);

            // mykey must match the key passed to EnString, as compared after both are cut to eight
            // UTF-8 bytes.
            byte[] buffer = DESCodex1.Decrypt(key,iv, data);
            returnstr = Encoding.UTF8.GetString(buffer);
            return returnstr;
        }

    }
}
