/*
 * Converts strings to ciphertext and back with DES, in two styles. EnString and DeString pair the
 * caller's key with one of two built-in keys chosen by the enum and carry the result as Base64
 * through helper codecs. Encrypt and Decrypt use one ASCII key as both DES key and IV, and they
 * write and read uppercase hex. GetMD5 gives a lowercase hex digest of the UTF-8 text. Encrypt,
 * Decrypt and GetMD5 catch every exception and return an empty string or null instead.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ObdaNor
{
    public class LRPoint
    {
        /// <summary>
        /// DeString passes the caller's key and the built-in key to DESCodex in this same order, so
        /// text made here can be read back there with the same mykey and enum value.
        /// </summary>
        public static string EnString(string str, string mykey, EnumLrPointKey lrpointkey = EnumLrPointKey.OldSwtKey) 
        {
            var keyBytes = Encoding.UTF8.GetBytes(GetKey(lrpointkey));
            return Base64Codex.Encode(DESCodex.Encrypt(Encoding.UTF8.GetBytes(mykey), keyBytes, Encoding.UTF8.GetBytes(str)));
        }

        #region Code

        public static string Encrypt(string pToEncrypt, string sKey)
        {
            try
            {
                byte[] inputByteArray;

                var objDescsp = new DESCryptoServiceProvider();
                var objMs = new MemoryStream();
                CryptoStream objCstream;
                inputByteArray = Encoding.Default.GetBytes(pToEncrypt);

                // 加密数据流写入实现加密功能的流

                objDescsp.Key = Encoding.ASCII.GetBytes(sKey);
                // DES needs an 8-byte key and an 8-byte IV. sKey therefore has to be exactly 8
                // ASCII characters, or this assignment throws and the method returns "".
                objDescsp.IV = Encoding.ASCII.GetBytes(sKey);
                objCstream = new CryptoStream(objMs, objDescsp.CreateEncryptor(), CryptoStreamMode.Write);
                objCstream.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock pads the last block, so the ciphertext length is a multiple of 8
                // bytes and the hex length is a multiple of 16.
                objCstream.FlushFinalBlock();

                var buffer = objMs.ToArray();
                var ret = new StringBuilder();
                // Each byte becomes two uppercase hex digits. For example, bytes {0x0A, 0xFF} give
                // "0AFF".
                for (var i = 0; i < buffer.Length; i++)
                    ret.AppendFormat("{0:X2}", buffer[i]);

                // 返回输出结果=> 加密后的字符串
                return ret.ToString();
            }
            catch
            {
                return "";
            }
        }

        public static string Decrypt(string pToDecrypt, string sKey)
        {
            try
            {
                var objDes = new DESCryptoServiceProvider();
                // Each pair of characters becomes one byte, so "0AFF" gives {10, 255}. With an odd
                // length the last character is dropped. A non-hex pair throws, and the method
                // returns "".
                var inputByteArray = new byte[pToDecrypt.Length / 2];
                for (var x = 0; x < pToDecrypt.Length / 2; x++)
                {
                    int i = Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16);
                    inputByteArray[x] = (byte)i;
                }

                objDes.Key = Encoding.ASCII.GetBytes(sKey);
                objDes.IV = Encoding.ASCII.GetBytes(sKey);

                var objMemory = new MemoryStream();


                // myCryptoStream 控制数据流向（加密数据流）数据从密文流写入普通流

                var myCryptoStream = new CryptoStream(objMemory, objDes.CreateDecryptor(), CryptoStreamMode.Write);

                // 加密数据流写入实现加密功能的流
                myCryptoStream.Write(inputByteArray, 0, inputByteArray.Length);
                // Padding is stripped here. A wrong key or damaged input usually fails this check
                // and ends in the catch.
                myCryptoStream.FlushFinalBlock();

                // 返回明文

                return Encoding.Default.GetString(objMemory.ToArray());
            }
            catch (Exception e)
            {
                // 返回空字串

                return "";
            }
        }
        #endregion

        
        public static string DeString(string str, string mykey, EnumLrPointKey lrpointkey = EnumLrPointKey.OldSwtKey)
            => Encoding.UTF8.GetString(DESCodex.Decrypt(Encoding.UTF8.GetBytes(mykey), Encoding.UTF8.GetBytes(GetKey(lrpointkey)), Base64Codex.Decode(str)));

        private static string GetKey(EnumLrPointKey pointkey)
        {
            string _newLrptKey = "swt87654367812345rs11python";
            var _oldKey = pointkey;
            // Only NewSwtKey selects the second key. Every other enum value keeps the default.
            if (_oldKey == EnumLrPointKey.NewSwtKey) _newLrptKey = "12345678";
            var key = _newLrptKey;
            return key;
        }

        public static string GetMD5(string myString)
        {
            try
            {
                // create md5 object.

                var md5 = new MD5CryptoServiceProvider();

                // calculate hash.

                var bytes = Encoding.UTF8.GetBytes(myString);
                var newBytes = md5.ComputeHash(bytes);
                // Concatenating onto null works as concatenating onto an empty string. The 16-byte
                // hash becomes 32 hex characters, and null input throws in GetBytes, so the method
                // returns null.
                string str = null;

                // convert to hex string.

                for (var i = 0; i < newBytes.Length; i++)
                    str = str + newBytes[i].ToString("x2");
                return str;
            }
            catch
            {
                return null;
            }
        }

        public LRPoint()
        {
        }
    }
}
